#!/usr/bin/env bash
# Starts the level server stand-in and the player; type commands into the player (help lists them).
# Usage: bash play.sh [port] [player options such as --data folder or --scene coroutine-test]
set -euo pipefail
cd "$(dirname "$0")"
port=${1:-8080}
shift || true
dotnet build player/Player.csproj -v q -nologo >/dev/null
dotnet build stubs/LevelServer/LevelServer.csproj -v q -nologo >/dev/null
mono stubs/LevelServer/bin/Debug/net48/LevelServer.exe --port "$port" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for i in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
mono player/bin/Debug/net48/Player.exe --server "http://127.0.0.1:$port" "$@"
