#!/usr/bin/env bash
# Starts the game server and web stand-ins on 127.0.0.1, then the player, which reads commands from
# standard input (see README). Logs: build.log, servers.log and player.log (the game's Debug output).
set -euo pipefail
cd "$(dirname "$0")"
grep -q "download.music.example" /etc/hosts || echo "127.0.0.1 versions.example download.music.example" >> /etc/hosts
dotnet build Game.sln -nologo -v quiet >build.log 2>&1 || { cat build.log; exit 1; }
: >servers.log
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll >>servers.log 2>&1 & game=$!
dotnet stubs/WebServer/bin/Debug/net10.0/WebServer.dll --music StreamingAssets/musicBundles >>servers.log 2>&1 & web=$!
trap 'kill $game $web 2>/dev/null' EXIT
sleep 1
dotnet stubs/Player/bin/Debug/net10.0/Player.dll "$@" 2>player.log
