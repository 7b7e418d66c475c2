public class ValueContainer
{
}
