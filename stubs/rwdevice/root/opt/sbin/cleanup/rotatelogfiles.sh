#!/bin/sh
# Stand-in for the RW device: rotates the log files: only records the request in the device log.
. /opt/sbin/lib.sh; log "log rotation requested"
