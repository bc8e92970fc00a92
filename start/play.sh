#!/usr/bin/env bash
# Builds everything, starts the game server stand-in and then the game on the engine stand-in;
# type the host commands (click, tap, key, type, dump, pause, resume, quit) at the game's
# standard input. The server's log goes to gameserver.log in the temp folder.
set -e
cd "$(dirname "$0")/.."
dotnet build Game.sln -v q -nologo > /dev/null
log="${TMPDIR:-/tmp}/gameserver.log"
GAME_SERVER_LOG=1 dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 10100 18080 data > "$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until grep -q "^GAME_SERVER=" "$log" 2>/dev/null; do kill -0 $server || { cat "$log"; exit 1; }; sleep 0.2; done
# the game takes the host map and address the server prints (patch, crash report and image hosts)
GAME_HOST_MAP=$(sed -n 's/^GAME_HOST_MAP=//p' "$log") GAME_SERVER=$(sed -n 's/^GAME_SERVER=//p' "$log") \
  dotnet start/bin/Debug/net10.0/Start.dll
