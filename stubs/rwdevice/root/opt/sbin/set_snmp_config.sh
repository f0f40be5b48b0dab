#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; opts "e=issnmpenabled l=snmpLocation c=snmpContact m=snmpIPList v=snmpVer n=snmpV3SecName a=snmpV3AuthProto p=snmpV3AuthKey r=snmpV3PrivProto k=snmpV3PrivKey s=snmpcommunity" "$@"
