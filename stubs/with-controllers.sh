#!/usr/bin/env bash
# Runs CMD beside stand-in Talvedex controllers (stubs/ControllerStandIn), cut off from this machine's
# network and serial ports: two network namespaces joined by a veth pair, the stand-in in one, CMD in
# the other, where the stand-in's pseudo-terminals /dev/ttyUSBn are the only serial ports listed and
# TALVEDEX_CONTROLLERS holds the stand-in's address. Run as root: bash stubs/with-controllers.sh CMD...
set -eu
cd "$(dirname "$0")/.."
export MSBUILDDISABLENODEREUSE=1 UseSharedCompilation=false

# NuGet is not reachable inside a namespace: build first
dotnet build

standin=stubs/ControllerStandIn/bin/Debug/net10.0/ControllerStandIn
controllers=talvedex-controllers
host=talvedex-host
tmp=$(mktemp -d)
pids=()

cleanup()
{
    kill "${pids[@]}" 2>/dev/null || true
    wait || true
    for portName in $(grep -s '^/dev/' "$tmp/serial.log"); do rm -f "$portName"; done
    ip netns del "$controllers" 2>/dev/null || true
    ip netns del "$host" 2>/dev/null || true
    rm -rf "$tmp"
}
trap cleanup EXIT

ip netns add "$controllers"
ip netns add "$host"
ip link add talvedex-c netns "$controllers" type veth peer name talvedex-h netns "$host"
ip -n "$controllers" addr add 192.0.2.1/24 dev talvedex-c
ip -n "$host" addr add 192.0.2.2/24 dev talvedex-h
for ns in "$controllers" "$host"; do
    ip -n "$ns" link set lo up
done
ip -n "$controllers" link set talvedex-c up
ip -n "$host" link set talvedex-h up

ip netns exec "$controllers" "$standin" network TR-EC2000,X2000,0011223344A0 TR-EC2000,2001,0011223344A1 TR-EC2000,2002,0011223344A2 TR-EC2000-BOOT,2003,0011223344A3 > "$tmp/network.log" 2>&1 &
pids+=($!)
ip netns exec "$controllers" "$standin" serial TR-EC3000,1.4,30001 silent busy TR-EC3000,,30003 TR-EC3000,1.4,123 TR-EC3000,1.4,30002 > "$tmp/serial.log" 2>&1 &
pids+=($!)
for log in "$tmp/network.log" "$tmp/serial.log"; do
    until grep -qx ready "$log"; do
        kill -0 "${pids[@]}" || { cat "$log"; exit 1; }
        sleep 0.2
    done
done

# GetPortNames lists /sys/class/tty/NAME that has device/tty: in CMD's namespace, only the stand-in's ports
ttyFolders=$(grep '^/dev/' "$tmp/serial.log" | sed 's|^/dev/\(.*\)|/sys/class/tty/\1/device/tty|')
status=0
ip netns exec "$host" env TALVEDEX_CONTROLLERS=192.0.2.1 \
    sh -c 'mount -t tmpfs tty /sys/class/tty && mkdir -p $0 && exec "$@"' "$ttyFolders" "$@" || status=$?
exit $status
