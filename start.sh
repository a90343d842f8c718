#!/usr/bin/env bash
# The start: builds the game, starts the game server stand-in on this machine and runs the game
# (host/) against it. The player's input comes on standard input (see README); with none, the game
# runs until the player's base is loaded and prints the screen.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q -clp:ErrorsOnly
export GAME_SERVER_PORT="${GAME_SERVER_PORT:-10001}"
dotnet run --no-build --project stubs/GameServer &
server=$!
trap 'kill $server' EXIT
sleep 2
GAME_SERVER="127.0.0.1:$GAME_SERVER_PORT" dotnet run --no-build --project host
