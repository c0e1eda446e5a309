#!/usr/bin/env bash
# Builds the game, the stand-ins, the player and the tests, then runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Game.Tests/Game.Tests.csproj -v q -nologo
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/Game.Tests/bin/Debug/net48/Game.Tests.dll -parallel none "$@"
