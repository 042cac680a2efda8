#!/usr/bin/env bash
# Starts the web stand-in on 127.0.0.1, then the phone with the app pointed at it through
# http_proxy. Arguments go to the phone: a device profile other than stubs/PhoneHost/device.profile.
set -e
cd "$(dirname "$0")"
dotnet build stubs/PhoneHost -nologo -v q >&2
dotnet build stubs/WebServices -nologo -v q >&2
port=${WEB_PORT:-8631}
dotnet stubs/WebServices/bin/Debug/net10.0/WebServices.dll "$port" </dev/null >/dev/null &
web=$!
trap 'kill $web 2>/dev/null' EXIT
for i in $(seq 100); do (echo >/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
http_proxy=http://127.0.0.1:$port dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll "$@"
