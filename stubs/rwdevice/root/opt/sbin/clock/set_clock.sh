#!/bin/sh
# Stand-in for the RW device: set_clock.sh "DATE TIME": records the requested time in the device log (the host clock is not touched).
. /opt/sbin/lib.sh; log "clock set to $1"
