#!/bin/bash
# Starts Debian's OpenLDAP server (slapd) as the stand-in for the Active Directory:
# the schema ad.schema and the sample tree sample.ldif under dc=localhost, listening
# on 127.0.0.1:389 (the code reaches it as LDAP://localhost). Safe to run again: a
# server started here before that still answers is left running.
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
RUN="${LDAP_RUN_DIR:-/var/lib/ldap-sample}"
BASE="dc=localhost"
URI="ldap://127.0.0.1:389/"

answers() { ldapsearch -x -LLL -H "$URI" -b "$BASE" -s base dn >/dev/null 2>&1; }

if [ -f "$RUN/slapd.pid" ] && kill -0 "$(cat "$RUN/slapd.pid")" 2>/dev/null; then
    answers && exit 0
    kill "$(cat "$RUN/slapd.pid")"; sleep 1
fi
# The package's own server, if its install started one, would hold the port.
service slapd stop >/dev/null 2>&1 || true

rm -rf "$RUN"
mkdir -p "$RUN/data"
cat > "$RUN/slapd.conf" <<EOF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $HERE/ad.schema
pidfile $RUN/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb

database mdb
suffix "$BASE"
rootdn "cn=admin,$BASE"
rootpw {SSHA}EzXRT6SO4rsyLoRGc9pyfmOYUSeWYq58
directory $RUN/data
access to attrs=userPassword by self write by anonymous auth by * none
access to * by * read
EOF
slapadd -f "$RUN/slapd.conf" -l "$HERE/sample.ldif"
slapd -f "$RUN/slapd.conf" -h "$URI"

for i in $(seq 1 50); do
    answers && exit 0
    sleep 0.2
done
echo "slapd does not answer on $URI" >&2
exit 1
