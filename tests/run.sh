#!/usr/bin/env bash
# Builds the solution and runs every test, with the servers and stand-ins they need started on
# this machine (127.0.0.1) and stopped afterwards. Fails when any test fails.
set -euo pipefail
cd "$(dirname "$0")/.."

export MONO_IOMAP=all
work=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null || true; rm -rf "$work"' EXIT
mkdir "$work/tmp" && export TMPDIR="$work/tmp"
free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }
wait_port() { for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return; sleep 0.2; done; echo "no server on port $1" >&2; exit 1; }

# The SQL Server stand-in, for the WIMS Cache and SIMPLEMSSQLDB jobs.
sql_port=$(free_port)
export GARLAVIA_SQL_HOST="127.0.0.1,$sql_port" GARLAVIA_SQL_USER=sa GARLAVIA_SQL_PASSWORD="Test-$RANDOM-pw"
python3 stubs/sqlserver/tds_server.py --port "$sql_port" --data "$work/sql" \
    --user "$GARLAVIA_SQL_USER" --password "$GARLAVIA_SQL_PASSWORD" &
wait_port "$sql_port"

# hqweb's SQL Server: the same stand-in, with the opssys login.
hqweb_port=$(free_port)
export GARLAVIA_HQWEB_HOST="127.0.0.1,$hqweb_port" GARLAVIA_HQWEB_PASSWORD="Hq-$RANDOM-pw"
python3 stubs/sqlserver/tds_server.py --port "$hqweb_port" --data "$work/hqweb" \
    --user opssys --password "$GARLAVIA_HQWEB_PASSWORD" &
wait_port "$hqweb_port"

# An FTP server (Debian's python3-pyftpdlib) with one login, serving $work/ftp.
chmod 755 "$work"
mkdir -m 777 "$work/ftp"
export GARLAVIA_FTP_PORT=$(free_port) GARLAVIA_FTP_USER=garlavia GARLAVIA_FTP_PASSWORD="Ftp-$RANDOM-pw" GARLAVIA_FTP_ROOT="$work/ftp"
/usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$GARLAVIA_FTP_PORT" -w -d "$GARLAVIA_FTP_ROOT" \
    -u "$GARLAVIA_FTP_USER" -P "$GARLAVIA_FTP_PASSWORD" >"$work/ftp.log" 2>&1 &
wait_port "$GARLAVIA_FTP_PORT"

# An sshd of the tests' own (Debian's openssh-server) for SFTP, with a test login that has a
# password and a key pair.
export GARLAVIA_SFTP_PORT=$(free_port) GARLAVIA_SFTP_USER=garlaviasftp GARLAVIA_SFTP_PASSWORD="Sftp-$RANDOM-pw"
export GARLAVIA_SFTP_ROOT="$work/sftp" GARLAVIA_SFTP_KEY="$work/ssh/client_key"
mkdir -m 777 "$GARLAVIA_SFTP_ROOT"
mkdir -p "$work/ssh" /run/sshd
id "$GARLAVIA_SFTP_USER" >/dev/null 2>&1 || useradd -M -s /bin/sh "$GARLAVIA_SFTP_USER"
echo "$GARLAVIA_SFTP_USER:$GARLAVIA_SFTP_PASSWORD" | chpasswd
ssh-keygen -q -t ed25519 -N '' -f "$work/ssh/host_key"
ssh-keygen -q -t rsa -b 2048 -m PEM -N '' -f "$GARLAVIA_SFTP_KEY"
cp "$GARLAVIA_SFTP_KEY.pub" "$work/ssh/authorized_keys" && chmod 755 "$work/ssh" && chmod 644 "$work/ssh/authorized_keys"
cat >"$work/ssh/sshd_config" <<CONFIG
ListenAddress 127.0.0.1
Port $GARLAVIA_SFTP_PORT
HostKey $work/ssh/host_key
PidFile $work/ssh/sshd.pid
AuthorizedKeysFile $work/ssh/authorized_keys
PasswordAuthentication yes
KbdInteractiveAuthentication no
UsePAM no
StrictModes no
Subsystem sftp internal-sftp
CONFIG
/usr/sbin/sshd -D -e -f "$work/ssh/sshd_config" 2>"$work/sshd.log" &
wait_port "$GARLAVIA_SFTP_PORT"

xvfb-run -a dotnet test GarlaviaWIMSInterfacesDispatcher.sln "$@"
