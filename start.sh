#!/usr/bin/env bash
# Starts the SMS server here: the download stand-in, Xvfb when there is no DISPLAY, the program
# under Mono, and in the foreground the stand-in modem: type "+NUMBER text" to give it an SMS;
# each SMS sent prints as "SENT +NUMBER text". Ctrl-D or Ctrl-C ends it all.
# Usage: ./start.sh [IMEI] [NUMBER]
set -u
cd "$(dirname "$0")"
exe=bin/Debug/net48/SMS_Server_Manager.exe
lib=stubs/modem/ptyioctl.so
dotnet build -v q -nologo -clp:ErrorsOnly SMS_Server_Manager.csproj >&2 || exit 1
[ -f $lib ] || gcc -shared -fPIC -o $lib stubs/modem/ptyioctl.c -ldl || exit 1
host=$(grep -o 'https://[^/]*' SMS_Server_Manager/SplashScreen.cs | cut -c9-)
grep -q " $host\$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
# The download stand-in serves HTTPS with a certificate for the host, made once and trusted here;
# update-ca-certificates hands it on to Mono's store too.
crt=/usr/local/share/ca-certificates/$host.crt key=/etc/ssl/private/$host.key
[ -f $crt ] && [ -f $key ] || { openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=$host" \
    -addext "subjectAltName=DNS:$host" -keyout $key -out $crt 2>/dev/null && update-ca-certificates >/dev/null 2>&1; } || exit 1
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 -c "
import functools, http.server, ssl
server = http.server.ThreadingHTTPServer(('127.0.0.1', 443), functools.partial(http.server.SimpleHTTPRequestHandler, directory='stubs/download'))
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain('$crt', '$key')
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()" >/dev/null 2>&1 &
if [ -z "${DISPLAY:-}" ]; then
    Xvfb :77 >/dev/null 2>&1 &
    export DISPLAY=:77
fi
rm -f /dev/ttyUSB0
(while [ ! -e /dev/ttyUSB0 ]; do sleep 0.2; done; MONO_IOMAP=all LD_PRELOAD=$PWD/$lib exec mono $exe) &
python3 stubs/modem/modem.py "${1:-356938035643809}" "${2:-+15550000}"
