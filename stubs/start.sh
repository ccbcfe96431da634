#!/bin/bash
# Starts the tray program (bin/almelix.exe, trayholder.Main) on this machine the way a person
# runs it: from a data directory (its working directory: setup.cfg, *.usr, *.vir, hosts.cfg,
# error.log, received images), inside a network namespace of its own (stubs/netns.sh: lo up
# and wlan0 standing for the camera's wireless adapter), on an X display with a system tray
# (Xvfb and trayer, unless DISPLAY is set already), with the browser stand-in on PATH
# (URLs land in DATADIR/browser.log), the server stand-in on 127.0.0.1:8642 of the namespace
# (requests kept in DATADIR/server-requests), MONO_IOMAP=all and a Mono registry of its own
# inside the data directory, and the forms' font from stubs/fonts.conf. The native stand-in (bin/libwinapi.so) comes with the build.
# Usage: stubs/start.sh DATADIR [/port=N] [/autostart=0] [/virtuals=0] [show.ssf]
# The display in use is written to DATADIR/display (e.g. ":90"), so that a screenshot or a
# click can be made from outside: DISPLAY=$(cat DATADIR/display) import -window root shot.png
root=$(cd "$(dirname "$0")/.." && pwd)
data=${1:?usage: stubs/start.sh DATADIR [/port=N] [/autostart=0] [/virtuals=0] [show.ssf]}
shift
mkdir -p "$data" && data=$(cd "$data" && pwd) || exit 1

if [ -z "$ALMELIX_IN_NETNS" ]; then
	pids=""
	if [ -z "$DISPLAY" ]; then
		n=90
		while [ -e /tmp/.X11-unix/X$n ] || [ -e /tmp/.X$n-lock ]; do n=$((n+1)); done
		Xvfb :$n -screen 0 1024x768x24 -nolisten tcp >/dev/null 2>&1 &
		pids="$!"
		export DISPLAY=:$n
		for i in $(seq 50); do [ -e /tmp/.X11-unix/X$n ] && break; sleep 0.1; done
		trayer --edge bottom --align right --widthtype request --height 24 \
			--transparent false --tint 0x808080 >/dev/null 2>&1 &
		pids="$pids $!"
	fi
	echo "$DISPLAY" > "$data/display"
	userns=""
	[ "$(id -u)" = 0 ] || userns=-r
	ALMELIX_IN_NETNS=1 unshare $userns -n "$root/stubs/netns.sh" "$0" "$data" "$@"
	rc=$?
	[ -n "$pids" ] && kill $pids 2>/dev/null
	exit $rc
fi

# inside the namespace
export PATH="$root/stubs/browser:$PATH"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$data/.mono-registry"
export FONTCONFIG_FILE="$root/stubs/fonts.conf"
mkdir -p "$MONO_REGISTRY_PATH"
mkdir -p "$data/server-requests"
python3 "$root/stubs/server/server.py" 8642 "$data/server-requests" >/dev/null 2>&1 &
server=$!
cd "$data" || exit 1
mono "$root/bin/almelix.exe" "$@"
rc=$?
kill $server 2>/dev/null
exit $rc
