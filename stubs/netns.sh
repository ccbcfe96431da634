#!/bin/sh
# Stand-in network for a run of the program or its tests: run inside a network namespace
# of its own (unshare -n). Brings lo up and makes "wlan0", a veth pair standing for the
# camera's wireless adapter (this machine has no dummy or wireless adapter), then runs "$@".
ip link set lo up
ip link add wlan0 type veth peer name wlan1
ip addr add 192.168.200.1/24 dev wlan0
ip link set wlan1 up
ip link set wlan0 up
# no default route here: limited broadcasts (the network monitor's UDP 2121) leave by wlan0
ip route add 255.255.255.255/32 dev wlan0
exec "$@"
