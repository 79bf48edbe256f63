#!/usr/bin/env bash
# ./run.sh start: installs what is missing, starts MariaDB, loads the schema, builds, and serves
#   the page at http://127.0.0.1:8080/ (nginx -> Mono's fastcgi server) until stopped.
# ./run.sh test: the same, then runs the tests, stops what it started and exits with their result.
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
fastcgi=
database_started=

stop() {
    [ -z "$fastcgi" ] || kill "$fastcgi" 2>/dev/null || true
    [ -f /tmp/carryover-nginx.pid ] && kill "$(cat /tmp/carryover-nginx.pid)" 2>/dev/null || true
    [ -z "$database_started" ] || mariadb-admin shutdown 2>/dev/null || true
}
trap stop EXIT

install() {
    command -v mono >/dev/null && command -v fastcgi-mono-server4 >/dev/null && command -v nginx >/dev/null \
        && command -v mariadbd >/dev/null && return
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel mono-fastcgi-server4 nginx mariadb-server >/dev/null
}

database() {
    if ! mariadb-admin ping --silent >/dev/null 2>&1; then
        mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
        mysqld_safe --user=mysql >/dev/null 2>&1 &
        database_started=1
        for _ in $(seq 60); do mariadb-admin ping --silent >/dev/null 2>&1 && break; sleep 1; done
    fi
    mariadb -e "CREATE DATABASE IF NOT EXISTS carryover CHARACTER SET utf8mb4;
        CREATE USER IF NOT EXISTS 'carryover'@'127.0.0.1' IDENTIFIED BY 'carryover';
        GRANT ALL ON carryover.* TO 'carryover'@'127.0.0.1';"
    mariadb carryover < db/schema.sql
}

serve() {
    fastcgi-mono-server4 /applications=/:"$root"/ /socket=tcp:127.0.0.1:9000 >/tmp/carryover-fastcgi.log 2>&1 &
    fastcgi=$!
    nginx -p "$root/" -c nginx.conf
    for _ in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/stubs/SignIn.aspx && break; sleep 1; done
}

install
database
dotnet build src/CarryOver.Web.csproj -nologo -v q
serve
case "${1:-start}" in
    start) echo "Serving at http://127.0.0.1:8080/ (Ctrl+C stops)"; wait ;;
    test) dotnet test tests ;;
    *) echo "usage: $0 start|test" >&2; exit 2 ;;
esac
