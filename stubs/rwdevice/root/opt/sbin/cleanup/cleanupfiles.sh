#!/bin/sh
# Stand-in for the RW device: cleans up old files: only records the request in the device log.
. /opt/sbin/lib.sh; log "file cleanup requested"
