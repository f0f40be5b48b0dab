#!/bin/sh
# Stand-in for the RW device: stores its argument(s) in the device's conf file(s).
. /opt/sbin/lib.sh; opts "e=is_wpa_enable t=wpa_tls_version a=wpa_auth_type v=wpa_peap_version n=wpa_inner_auth_type i=wpa_anonymousidentity u=wpa_username p=wpa_password k=wpa_private_key s=wpa_client_cert r=wpa_privatekey_password c=wpa_ca_cert" "$@"
