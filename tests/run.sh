#!/usr/bin/env bash
# Builds the solution and runs every test, with the servers and stand-ins they need started on
# this machine (127.0.0.1) and stopped afterwards. Fails when any test fails.
set -euo pipefail
cd "$(dirname "$0")/.."

export MONO_IOMAP=all
work=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null || true; rm -rf "$work"' EXIT
free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
wait_port() { for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return; sleep 0.2; done; echo "no server on port $1" >&2; exit 1; }

# The SQL Server stand-in.
sql_port=$(free_port)
export GARLAVIA_SQL_HOST="127.0.0.1,$sql_port" GARLAVIA_SQL_USER=sa GARLAVIA_SQL_PASSWORD="Test-$RANDOM-pw"
python3 stubs/sqlserver/tds_server.py --port "$sql_port" --data "$work/sql" \
    --user "$GARLAVIA_SQL_USER" --password "$GARLAVIA_SQL_PASSWORD" &
wait_port "$sql_port"

xvfb-run -a dotnet test GarlaviaWIMSInterfacesDispatcher.sln
