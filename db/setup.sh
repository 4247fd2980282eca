#!/usr/bin/env bash
# Starts PostgreSQL (installing it where missing), makes the login role and the database rl, loads the LS platform's tables (stubs/LS/ls.sql). Safe to run again.
set -e
cd "$(dirname "$0")/.."
if ! dpkg -s postgresql >/dev/null 2>&1; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
pg_isready -q -h 127.0.0.1 || service postgresql start
until pg_isready -q -h 127.0.0.1; do sleep 1; done
su postgres -c "psql -q -v ON_ERROR_STOP=1" <<'SQL'
select 'create role rl login password ''rl''' where not exists (select 1 from pg_roles where rolname = 'rl') \gexec
select 'create database rl owner rl' where not exists (select 1 from pg_database where datname = 'rl') \gexec
SQL
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=rl psql -q -h 127.0.0.1 -U rl -d rl -v ON_ERROR_STOP=1 -f stubs/LS/ls.sql
