#!/usr/bin/env bash
# Stand-in for Microsoft SQL Server (TDS) running on MariaDB.
# Installs mariadb-server when missing, starts mariadbd on a data directory of its own,
# builds stubs/SqlServer and starts it in the background on 127.0.0.1:1433, then waits for the port.
# A second run finds both running and returns. Settings (environment):
#   SQLSERVER_PORT (1433), MARIADB_PORT (3316), MARIADB_DIR (/tmp/evvibex-mariadb), SQLSERVER_SCHEMA (db/schema.sql)
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
PORT="${SQLSERVER_PORT:-1433}"
MPORT="${MARIADB_PORT:-3316}"
MDIR="${MARIADB_DIR:-/tmp/evvibex-mariadb}"
SOCK="$MDIR/mysqld.sock"
SCHEMA="${SQLSERVER_SCHEMA:-$ROOT/db/schema.sql}"
LOG="${SQLSERVER_LOG:-$MDIR/sqlserver-standin-$PORT.log}"

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

# 1. MariaDB
if ! command -v mariadbd >/dev/null 2>&1 && [ ! -x /usr/sbin/mariadbd ]; then
  echo "sqlserver.sh: installing mariadb-server"
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq mariadb-server >/dev/null
fi
MARIADBD="$(command -v mariadbd || echo /usr/sbin/mariadbd)"
mkdir -p "$MDIR"
if [ ! -d "$MDIR/data/mysql" ]; then
  echo "sqlserver.sh: initialising $MDIR/data"
  mariadb-install-db --no-defaults --user=root --datadir="$MDIR/data" --auth-root-authentication-method=normal \
    --lower-case-table-names=1 --skip-test-db >"$MDIR/install.log" 2>&1 || { cat "$MDIR/install.log"; exit 1; }
fi
if ! port_open "$MPORT"; then
  echo "sqlserver.sh: starting mariadbd on 127.0.0.1:$MPORT"
  nohup "$MARIADBD" --no-defaults --user=root --datadir="$MDIR/data" --socket="$SOCK" --port="$MPORT" \
    --bind-address=127.0.0.1 --pid-file="$MDIR/mariadbd.pid" --log-error="$MDIR/mariadbd.err" \
    --lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
    --sql-mode=NO_ENGINE_SUBSTITUTION --innodb-strict-mode=0 --innodb-default-row-format=dynamic \
    --max-allowed-packet=256M --group-concat-max-len=16777216 --skip-log-bin --max-connections=500 \
    >/dev/null 2>&1 &
  for _ in $(seq 1 60); do port_open "$MPORT" && break; sleep 1; done
  port_open "$MPORT" || { echo "sqlserver.sh: mariadbd did not start"; tail -20 "$MDIR/mariadbd.err" || true; exit 1; }
fi

# 2. The TDS stand-in (restarted when its sources or db/schema.sql changed since it was started)
STAMP="$(cat "$ROOT"/stubs/SqlServer/*.cs "$ROOT/stubs/SqlServer/SqlServer.csproj" "$SCHEMA" 2>/dev/null | sha256sum | cut -c1-16)"
if port_open "$PORT"; then
  if [ "$(cat "$MDIR/standin-$PORT.stamp" 2>/dev/null)" = "$STAMP" ] || [ ! -f "$MDIR/standin-$PORT.pid" ]; then
    echo "sqlserver.sh: SQL Server stand-in already answers on 127.0.0.1:$PORT"
    exit 0
  fi
  OLD="$(cat "$MDIR/standin-$PORT.pid")"
  echo "sqlserver.sh: sources or schema changed; restarting the stand-in (pid $OLD)"
  kill "$OLD" 2>/dev/null || true
  for _ in $(seq 1 20); do port_open "$PORT" || break; sleep 0.5; done
fi
echo "sqlserver.sh: building stubs/SqlServer"
dotnet build "$ROOT/stubs/SqlServer/SqlServer.csproj" -c Release -nologo -v q >"$MDIR/build.log" 2>&1 || { tail -30 "$MDIR/build.log"; exit 1; }
DLL="$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll"
echo "sqlserver.sh: starting the stand-in (log $LOG)"
SQLSERVER_PORT="$PORT" SQLSERVER_SCHEMA="$SCHEMA" \
SQLSERVER_MARIADB="${SQLSERVER_MARIADB:-Server=127.0.0.1;Port=$MPORT;User ID=root;Password=;Database=${SQLSERVER_DB:-evvibex}}" \
  nohup dotnet "$DLL" >"$LOG" 2>&1 &
PID=$!
echo "$PID" >"$MDIR/standin-$PORT.pid"
echo "$STAMP" >"$MDIR/standin-$PORT.stamp"
for _ in $(seq 1 180); do
  port_open "$PORT" && { echo "sqlserver.sh: ready on 127.0.0.1:$PORT (pid $PID)"; exit 0; }
  kill -0 "$PID" 2>/dev/null || break
  sleep 1
done
echo "sqlserver.sh: the stand-in did not come up"; tail -40 "$LOG" || true
exit 1
