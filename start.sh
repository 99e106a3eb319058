#!/usr/bin/env bash
# Starts the app as a user would: the server stand-in on 127.0.0.1:5080, then MainActivity through the host (example/),
# which prints the first screen; the server stops after. Arguments go to the server stand-in.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build DraroRen.sln -v q -nologo
dotnet stubs/InventoryServer/bin/Debug/net10.0/InventoryServer.dll --urls http://127.0.0.1:5080 --Logging:LogLevel:Default=Warning "$@" &
server=$!
trap 'kill $server' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.2; done
DRARO_SERVER=http://127.0.0.1:5080 dotnet example/bin/Debug/net10.0/Example.dll
