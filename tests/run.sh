#!/bin/bash
# Builds everything and runs all tests under Mono, inside a network namespace of their own
# and a virtual X display. Prints "N passed, N failed" last.
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build almelix.sln -v q -nologo || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe)
export MONO_IOMAP=all MONO_REGISTRY_PATH=$(mktemp -d)
unshare -n stubs/netns.sh xvfb-run -a mono "$runner" bin/tests/almelix.tests.dll -noappdomain -parallel none -noshadow 2>&1 | tee /tmp/almelix-tests.log
rc=$?
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" /tmp/almelix-tests.log | tail -1)
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/'); skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $rc
