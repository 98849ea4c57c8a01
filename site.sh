#!/usr/bin/env bash
# 站点脚本: ./site.sh test   安装所需、准备数据库、编译并运行测试
#           ./site.sh start  同样准备，然后在 http://127.0.0.1:8080/ 提供站点，直到停止
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)

prepare() {
    local missing=""
    for p in mono-devel mariadb-server mono-fastcgi-server4 nginx-light; do
        dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
    done
    if [ -n "$missing" ]; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
    fi
    if ! mysqladmin ping >/dev/null 2>&1; then
        (mysqld_safe >/dev/null 2>&1 &)
        for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
    fi
    # web.config 中的数据库与用户
    mysql <<'SQL'
CREATE DATABASE IF NOT EXISTS evretix DEFAULT CHARSET utf8mb4;
CREATE DATABASE IF NOT EXISTS forum DEFAULT CHARSET utf8mb4;
CREATE USER IF NOT EXISTS 'evretix'@'%' IDENTIFIED BY 'evretix';
GRANT ALL ON evretix.* TO 'evretix'@'%';
GRANT ALL ON forum.* TO 'evretix'@'%';
SQL
    mysql evretix < App_Data/rooms.sql
    mysql forum < stubs/forum_members.sql
    dotnet build tests/Tests.csproj
}

serve() {    # $1: nginx 的 daemon 设置 (on: 后台, off: 前台直到停止)
    conf=$(mktemp -d)
    cat > "$conf/nginx.conf" <<NGINX
pid $conf/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $ROOT;
        index Default.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
NGINX
    fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:9000 &
    fcgi=$!
    trap 'kill $fcgi 2>/dev/null; nginx -c "$conf/nginx.conf" -s stop 2>/dev/null' EXIT
    echo "http://127.0.0.1:8080/Default.aspx"
    nginx -c "$conf/nginx.conf" -g "daemon $1;"
}

case "${1:-}" in
test)
    prepare
    mono tests/bin/Tests.exe
    # 站点启动 (Global.asax) 与示例页；手写的 UserState cookie 未经签名，按未登录 (0) 显示
    serve on
    page=$(curl -sf --retry 30 --retry-connrefused --retry-delay 1 -b "UserState=UserID=5" http://127.0.0.1:8080/Default.aspx)
    echo "$page"
    grep -q "currentUser): 0<" <<<"$page" && ! grep -q "0001-01-01" <<<"$page"
    echo "site start: ok"
    ;;
start)
    prepare
    serve off
    ;;
*)
    echo "usage: $0 test|start" >&2
    exit 2
    ;;
esac
