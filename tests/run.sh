#!/bin/bash
# Builds everything and runs all tests under Mono, each part's tests in a process of its own
# (the program keeps much of its state in statics), inside a network namespace of their own
# and a virtual X display. Prints "N passed, N failed" last.
cd "$(dirname "$0")/.."
dotnet build almelix.sln -v q -nologo || exit 1
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe)
export MONO_IOMAP=all PATH="$PWD/stubs/browser:$PATH"
passed=0; failed=0
for part in ftps wt1c install engine cardsync preview controlcentre tray; do
	log=$(mktemp)
	MONO_REGISTRY_PATH=$(mktemp -d) unshare -n stubs/netns.sh xvfb-run -a timeout 600 \
		mono "$runner" bin/tests/almelix.tests.dll -noappdomain -parallel none -noshadow -namespace tests.$part >"$log" 2>&1
	rc=$?
	grep -v "^\s*at " "$log"
	line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+" "$log" | tail -1)
	if [ -z "$line" ]; then echo "tests.$part: runner ended with $rc and no summary"; failed=$((failed + 1)); continue; fi
	n() { echo "$line" | sed -E "s/.*$1: ([0-9]+).*/\1/"; }
	passed=$((passed + $(n Total) - $(n Failed) - $(n Skipped))); failed=$((failed + $(n Failed) + $(n Errors)))
done
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
