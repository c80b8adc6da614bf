#!/bin/bash
# Starts PostgreSQL (installing it when missing) and makes the role and database "ormtool"
# (password "ormtool") that postgresql.cfg and the tests use. Run as root; safe to run again.
set -euo pipefail
if ! command -v pg_ctlcluster >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
version=$(ls /etc/postgresql | sort -n | tail -1)
pg_ctlcluster "$version" main status >/dev/null || pg_ctlcluster "$version" main start
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
SELECT 'CREATE ROLE ormtool LOGIN PASSWORD ''ormtool''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'ormtool')\gexec
SELECT 'CREATE DATABASE ormtool OWNER ormtool' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'ormtool')\gexec
SQL
