#!/usr/bin/env bash
# Builds everything, starts the stand-in of stubs/ on port 18765, runs the example under Xvfb with
# the user name and password given (or example ones), then stops the stand-in.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -v q -nologo > /dev/null
mono stubs/bin/Debug/net48/StandIn.exe 18765 > /dev/null &
standin=$!
trap 'kill $standin' EXIT
for i in $(seq 50); do
  (echo > /dev/tcp/127.0.0.1/18765) 2> /dev/null && break
  sleep 0.2
done
xvfb-run -a mono examples/bin/Debug/net48/Example.exe "${1:-user}" "${2:-secret}"
