#!/bin/sh
# Stand-in for the RW device: set_clock.sh "DATE TIME": records the requested time in the device log (the host clock is not touched);
# a value that is not "NN/NN/NNNN NN:NN:NN" is refused with exit status 1.
case $1 in
  [0-9][0-9]/[0-9][0-9]/[0-9][0-9][0-9][0-9]\ [0-9][0-9]:[0-9][0-9]:[0-9][0-9]) ;;
  *) echo "set_clock.sh: invalid date and time '$1'" >&2; exit 1;;
esac
. /opt/sbin/lib.sh; log "clock set to $1"
