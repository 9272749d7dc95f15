#!/usr/bin/env bash
# Installs what is missing (Debian's packages; needs root), builds, and runs the tests under a
# virtual display, in a time zone that has summer time.
set -euo pipefail
cd "$(dirname "$0")"
missing=""
for package in mono-devel libmono-system-windows-forms4.0-cil xvfb xauth; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
dotnet build tests
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
output=$(mktemp)
for attempt in 1 2; do
    status=0
    TZ=Europe/Lisbon xvfb-run -a mono "$runner" tests/bin/Debug/net48/ZkIClockConnectorForm.Tests.dll -parallel none 2>&1 | tee "$output" || status=$?
    # Retry once when the virtual display could not be opened.
    grep -q "Xvfb failed to start" "$output" || break
done
rm -f "$output"
exit $status
