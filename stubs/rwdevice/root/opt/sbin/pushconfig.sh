#!/bin/sh
# Stand-in for the RW device: packs the websign confs (not the room's own name/location) into
# pushconfig.tar.gz at the root of the file-transfer home (root; RW10: backup).
. /opt/sbin/lib.sh
out=/home/root/pushconfig.tar.gz; [ "$MODEL" = RW10 ] && out=/home/appliance/backup/websigns/pushconfig.tar.gz
cd "$DATA/websign" && tar czf "$out" --exclude=name.conf --exclude=location.conf *.conf && log "configuration packed into $out"
