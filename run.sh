#!/bin/bash
# Builds UploadFMV, starts what it needs on 127.0.0.1 (the SFTP server of stubs/sftp and the web
# service stand-in of stubs/UploadFMVWS), then runs the tests (`bash run.sh test`) or the program
# (`bash run.sh`, on $DISPLAY or under Xvfb), and stops both servers by their pid.
set -eo pipefail
cd "$(dirname "$0")"
dotnet build tests/UploadFMV.Tests.csproj -nologo -v q
dotnet build stubs/UploadFMVWS/UploadFMVWS.csproj -nologo -v q

port=$(sed -n 's#.*"WebServiceURL" value="http://127.0.0.1:\([0-9]*\)/".*#\1#p' src/App.config)
sftp_pid=$(bash stubs/sftp)
mono stubs/UploadFMVWS/bin/Debug/net48/UploadFMVWS.exe "$port" &
ws_pid=$!
trap 'kill $sftp_pid $ws_pid' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done

if [ "$1" = test ]; then
    runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
    mono "$runner" tests/bin/Debug/net48/UploadFMV.Tests.dll |
        awk '{ print } /Total: / { gsub(",", ""); print $3 - $5 - $7 - $9 " passed, " $5 + $7 " failed, " $9 " skipped" }'
elif [ -n "$DISPLAY" ]; then
    mono src/bin/Debug/net48/UploadFMV.exe
else
    xvfb-run -a mono src/bin/Debug/net48/UploadFMV.exe
fi
