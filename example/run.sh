#!/usr/bin/env bash
# Builds the example against the library and runs it under Mono.
set -e
cd "$(dirname "$0")"
dotnet build Example.csproj -c Release -nologo -v q
MONO_IOMAP=all mono bin/Release/net48/Example.exe
