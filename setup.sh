#!/usr/bin/env bash
# Installs what the program and its tests need (Mono, MariaDB, OpenLDAP) from Debian's packages,
# starts MariaDB with the account the tests use, and starts the directory stand-in.
set -euo pipefail
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
if ! command -v mono >/dev/null || ! command -v mysqld_safe >/dev/null || ! command -v slapd >/dev/null; then
  apt-get update -qq
  apt-get install -y -qq mono-complete mariadb-server slapd ldap-utils >/dev/null
fi
# Table names as the archive SQL spells them in several cases (as on Windows servers), and the
# default mode without STRICT_TRANS_TABLES, since the archive SQL writes '1' into BIT(1) columns.
SQL_MODE=ERROR_FOR_DIVISION_BY_ZERO,NO_ENGINE_SUBSTITUTION
printf '[mysqld]\nlower_case_table_names=1\nsql_mode=%s\n' "$SQL_MODE" > /etc/mysql/mariadb.conf.d/99-backend.cnf
if mysqladmin ping >/dev/null 2>&1 &&
   [ "$(mysql -N -e 'SELECT @@lower_case_table_names, @@GLOBAL.sql_mode')" != "$(printf '1\t%s' "$SQL_MODE")" ]; then
  mysqladmin shutdown
fi
if ! mysqladmin ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe >/dev/null 2>&1 &)
  for _ in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -e "CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
          CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
          GRANT ALL PRIVILEGES ON *.* TO 'backend'@'127.0.0.1'; GRANT ALL PRIVILEGES ON *.* TO 'backend'@'localhost';"
bash stubs/ldap/setup.sh
