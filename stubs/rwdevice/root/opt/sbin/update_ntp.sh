#!/bin/sh
# Stand-in for the RW device: syncs the clock with the NTP server in ntpserver.conf: only records it in the device log.
. /opt/sbin/lib.sh; log "time sync with $(cat $DATA/websign/ntpserver.conf) requested"
