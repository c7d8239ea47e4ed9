#!/usr/bin/env bash
# ./run.sh test   installs what is missing, starts MariaDB with the schema and the stand-in (stubs/), runs the tests
# ./run.sh start  the same, then builds and starts the service (Ctrl-C stops it and the stand-in)
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null || ! command -v mysqld >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel mariadb-server
fi

if ! mysqladmin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  mysqld_safe >/dev/null 2>&1 &
  for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql < src/schema.sql

python3 stubs/stand_in.py > stubs/stand_in.log 2>&1 &
trap "kill $!" EXIT
until (exec 3<>/dev/tcp/127.0.0.1/8086) 2>/dev/null; do sleep 0.2; done

case "${1:-}" in
  test) dotnet test tests/Juspay_AutoDebit.Tests ;;
  start) dotnet build src/Juspay_AutoDebit.csproj && (cd src/bin/Debug/net48 && mono Juspay_AutoDebit.exe) ;;
  *) echo "usage: ./run.sh test|start" >&2; exit 2 ;;
esac
