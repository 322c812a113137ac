#!/usr/bin/env bash
# Builds everything, then runs the tests with xunit's net48 console runner on Mono under Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build MprTool.sln
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/MprTool.Tests/bin/Debug/net48/MprTool.Tests.dll
