#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; conf websign/timezone "$1"
