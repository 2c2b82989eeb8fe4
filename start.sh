#!/usr/bin/env bash
# Starts the desktop helper as the browser does, with one jda:// link, against the stub server.
# Usage: [RUN=folder] [PORT=5080] [TOKEN=secret-token] ./start.sh [debug] 'jda://?Url=http://127.0.0.1:5080/&...'
# Prepares RUN (default ./run): app/ holds the helper with the stand-ins beside it, bin/ holds
# explorer.exe (put on PATH), files/ is what the stub server serves, server.log what it was told,
# home/Documents is HOME, and the link named \\?\ points at / so that \\?\/abs/path is /abs/path.
# The stub server is started unless one answers on PORT already; it keeps running afterwards.
set -e
here=$(cd "$(dirname "$0")" && pwd)
RUN=$(mkdir -p "${RUN:-$here/run}" && cd "${RUN:-$here/run}" && pwd)
PORT=${PORT:-5080}
TOKEN=${TOKEN:-secret-token}
mkdir -p "$RUN/app" "$RUN/bin" "$RUN/files" "$RUN/home/Documents"
cp -r "$here/build/app/." "$RUN/app/"
cp "$here/stubs/explorer.exe" "$RUN/bin/"
link='\\?\'
[ -L "$RUN/$link" ] || ln -s / "$RUN/$link"
if ! (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then
  nohup mono "$here/build/server/StubServer.exe" "$PORT" "$TOKEN" "$RUN/files" "$RUN/server.log" > "$RUN/server.out" 2>&1 &
  for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.2; done
fi
cd "$RUN"
unset MONO_IOMAP
export HOME="$RUN/home/Documents" PATH="$RUN/bin:$PATH"
if [ -z "${DISPLAY:-}" ]; then
  exec xvfb-run -a mono "$RUN/app/Fennotra Construction Tools.exe" "$@"
fi
exec mono "$RUN/app/Fennotra Construction Tools.exe" "$@"
