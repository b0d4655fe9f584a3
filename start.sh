#!/usr/bin/env bash
# Starts the app on this machine: the web service stand-in on 127.0.0.1, then the phone stand-in in the
# foreground with the app pointed at it. The service stops when the phone ends.
set -euo pipefail
cd "$(dirname "$0")"
port="${PORT:-5080}"
url="http://127.0.0.1:$port"

for project in stubs/MinGjenvinningService stubs/Phone; do
  out=$(dotnet build "$project" -nologo -v q 2>&1) || { echo "$out" >&2; exit 1; }
done

dotnet run --no-build --project stubs/MinGjenvinningService -- "$PWD/stubs/MinGjenvinningService/data.json" --urls "$url" >&2 &
service=$!
trap 'kill $service 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
  curl -sf "$url/api/Features" >/dev/null && break
  sleep 0.2
done

MINGJENVINNING_URL="$url" IDPORTEN_AUTHORITY="$url/idporten" dotnet run --no-build --project stubs/Phone
