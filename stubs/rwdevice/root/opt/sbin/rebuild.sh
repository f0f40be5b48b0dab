#!/bin/sh
# Stand-in for the RW device: rebuilds the unit: only records the request in the device log.
. /opt/sbin/lib.sh; log "rebuild requested"
