#!/bin/sh
# Stand-in for the RW device: tests connector settings (-e -r -m -u -p ...): accepts them and records the test in the device log.
. /opt/sbin/lib.sh; log "connector settings test requested"
