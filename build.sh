#!/usr/bin/env bash
# Installs what is missing, builds All.sln and runs every test under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"

need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v mono-service >/dev/null || need+=(mono-4.0-service)
command -v xvfb-run >/dev/null || need+=(xvfb)
command -v xauth >/dev/null || need+=(xauth)
command -v csharp >/dev/null || need+=(mono-csharp-shell)
if [ ${#need[@]} -gt 0 ]; then
	export DEBIAN_FRONTEND=noninteractive
	apt-get update -qq
	apt-get install -y -qq "${need[@]}" >/dev/null
fi

# The OEM code page that 003 reads is not in Mono's registry: seed it once.
csharp -e 'var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Nls\CodePage"); if (k.GetValue("OEMCP") == null) k.SetValue("OEMCP", "437"); k.Close();'

dotnet build All.sln -nologo -v q

runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
# The runner is started from bin/, as the programs are: forms read files beside the started program.
cp -n "$(dirname "$runner")"/* bin/
export MONO_IOMAP=all
status=0
# A hang ends the run after 40 minutes; -verbose names the test it hung in.
timeout -k 10 2400 xvfb-run -a mono bin/xunit.console.exe bin/Tests.dll -noshadow -parallel none -verbose -xml bin/TestResults.xml || status=$?
total=$(grep -o 'total="[0-9]*"' bin/TestResults.xml | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' bin/TestResults.xml | head -1 | tr -dc 0-9)
echo "$((total - failed)) passed, $failed failed"
exit $status
