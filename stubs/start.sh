#!/bin/sh
# Builds if needed, starts the stand-ins of stubs/ on 127.0.0.1 and runs the program against them.
set -e
cd "$(dirname "$0")/.."
dotnet build DataRecovery/DataRecovery.csproj -nologo -v q
disk=/tmp/datarecovery-sample.img
[ -f "$disk" ] || sh stubs/make-sample-disk.sh "$disk"
log=$(mktemp)
python3 stubs/vendor-site.py "${VENDOR_SITE_PORT:-8765}" > "$log" &
site=$!
trap 'kill $site; rm -f "$log"' EXIT
until [ -s "$log" ]; do sleep 0.2; done
DATARECOVERY_SITE=$(head -n1 "$log") DATARECOVERY_DISKS="$disk" mono DataRecovery/bin/Debug/net48/DataRecovery.exe
