#!/bin/sh
# Stand-in for the RW device: bundles the logs. RW20: /home/root/backup/rw20_logs_<time>.tar.gz,
# path printed. RW10 (-n): bigzip.tar.gz in the FTP home of user backup.
. /opt/sbin/lib.sh
if [ "$MODEL" = RW10 ]; then
  tar czf /home/appliance/backup/websigns/bigzip.tar.gz -C / var/log home/appliance/backup/log home/appliance/backup/logs
else
  f=/home/root/backup/rw20_logs_$(date +%Y%m%d_%H%M%S).tar.gz
  tar czf "$f" -C / home/root/log var/log opt/jetty/logs && printf '%s' "$f"
fi
