#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; opts "i=Sync_Room_ID p=Sync_Room_Password" "$@"
