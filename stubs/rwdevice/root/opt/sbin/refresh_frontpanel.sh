#!/bin/sh
# Stand-in for the RW device: refreshes the front panel: only records the request in the device log.
. /opt/sbin/lib.sh; log "front panel refresh requested"
