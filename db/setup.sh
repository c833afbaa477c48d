#!/usr/bin/env bash
# Installs MariaDB when absent, starts it, and creates the countstock database, its user and tables.
# Safe to run again.
set -e
cd "$(dirname "$0")"
if [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi
service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS countstock;
CREATE USER IF NOT EXISTS 'countstock'@'localhost' IDENTIFIED BY 'countstock';
GRANT ALL ON countstock.* TO 'countstock'@'localhost';"
mariadb countstock < schema.sql
