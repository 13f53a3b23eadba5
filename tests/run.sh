#!/usr/bin/env bash
# Builds both programs and the SavMon.exe stand-in, then runs them under Mono as a user would,
# each run with HOME in a fresh temporary folder so that no real registry is touched.
cd "$(dirname "$0")/.." || exit 1
export LANG=C.UTF-8
for p in StartProcess VistaSupporter stubs/SavMon; do
  dotnet build -nologo -v q "$p" >/dev/null || { echo "build of $p failed"; echo "0 passed, 1 failed"; exit 1; }
done
VS=$PWD/VistaSupporter/bin/Debug/net48/VistaSupporter.exe
SP=$PWD/StartProcess/bin/Debug/net48
passed=0 failed=0
check() { if [ "$2" = "$3" ]; then passed=$((passed+1)); else failed=$((failed+1)); printf 'FAIL %s\n  got: %s\n  want: %s\n' "$1" "$2" "$3"; fi; }
fresh() { export HOME=$(mktemp -d); cd "$HOME"; }

fresh; out=$(mono "$VS" SavVistaSupporter)
check "VistaSupporter reports success" "$out" "$(printf '正在启用 Microsoft Windows Vista 系统支持...\n启用支持成功！')"
values=$(tr '\n' ' ' < "$HOME/.mono/registry/CurrentUser/software/microsoft/windows nt/currentversion/appcompatflags/layers/values.xml")
for n in Sav SavMon Update; do
  check "layers of $n.exe" "$(grep -cF 'name="C:\Program Files\DorroLor\Sav\'"$n"'.exe" type="string">WIN98 RUNASADMIN</value>' <<<"$values")" 1
done

fresh; mkdir .mono; touch .mono/registry
check "VistaSupporter reports a registry it cannot write" "$(mono "$VS" SavVistaSupporter | tail -n 1)" "启用支持失败！"

for a in "" savvistasupporter; do
  fresh; check "VistaSupporter refuses '$a'" "$(mono "$VS" $a; ls -A)" "请以正确的方式运行星软VISTA系统支持。"
done

fresh; mkdir a b; cp "$SP/StartProcess.exe" "$SP/SavMon.exe" a; cp "$SP/StartProcess.exe" b
check "StartProcess starts the module" "$(mono a/StartProcess.exe SavStartProcess)" "$(printf '正在进行第1次尝试，共3次。\n正在加载星软安全防护模块...\n加载成功！')"
for i in $(seq 50); do [ -s a/SavMon.log ] && break; sleep 0.1; done
check "the module runs with -system in the install folder" "$(cat a/SavMon.log 2>/dev/null; ls -A)" "$(printf -- '-system\na\nb')"

out=$(mono b/StartProcess.exe SavStartProcess)
check "StartProcess gives up after three tries" "$(grep -c '加载失败！' <<<"$out") $(grep -o '第.次尝试' <<<"$out" | tr -d '\n') $(tail -n 1 <<<"$out" | grep -c '^无法启动星软安全防护')" "3 第1次尝试第2次尝试第3次尝试 1"

for a in "" "SavStartProcess SavStartProcess" savstartprocess; do
  check "StartProcess refuses '$a'" "$(mono a/StartProcess.exe $a)" "请以正确的方式运行星软进程处理。"
done

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
