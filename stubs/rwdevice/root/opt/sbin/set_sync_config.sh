#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; opts "e=Sync_Enable r=Sync_URL m=Sync_Authentication_Mode u=Sync_Username p=Sync_Password i=Sync_Poll_Interval t=Sync_Time_From_Server x=Sync_Room_ID y=Sync_Room_Password" "$@"
