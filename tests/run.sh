#!/bin/bash
# Builds the program and its tests, then runs the tests under Xvfb with Mono. The meters' files,
# the event log and the settings go to a fresh data folder, not the user's.
set -e
cd "$(dirname "$0")/.."
dotnet build tests/MeterView.Tests/MeterView.Tests.csproj -nologo -v q
export XDG_DATA_HOME="$(mktemp -d)" MONO_IOMAP=all
rm -f result.xml
xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
  tests/MeterView.Tests/bin/Debug/net48/MeterView.Tests.dll -noappdomain -parallel none -xml result.xml "$@"
