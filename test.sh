#!/usr/bin/env bash
# Builds and runs the tests under Mono; the site tests expect ./start.sh to have started the site
# (TAPS_URL, default http://127.0.0.1:8080). Extra arguments go to the xunit console runner.
set -e
cd "$(dirname "$0")"
dotnet build tests/Taps5.Tests/Taps5.Tests.csproj -nologo -v q
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/Taps5.Tests/bin/Debug/net48/Taps5.Tests.dll -parallel none "$@"
