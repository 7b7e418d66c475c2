public class al8
{
}
