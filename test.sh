#!/usr/bin/env bash
# Builds the library and its tests, then runs the tests under Mono (Xvfb for Windows Forms).
set -e
cd "$(dirname "$0")"
dotnet build tests/MediaClient.Tests/MediaClient.Tests.csproj -c Release -nologo -v q
packages="${NUGET_PACKAGES:-$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')}"
MONO_IOMAP=all xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/MediaClient.Tests/bin/Release/net48/MediaClient.Tests.dll "$@"
