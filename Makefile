XUNIT = $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

# Builds the program, the terminal library's stand-in and the tests, then runs the tests
test:
	dotnet build tests/ClienteTpvpcLatente.Tests.csproj
	cd tests/bin/Debug/net48 && LANG=es_ES.UTF-8 MONO_IOMAP=all xvfb-run -a mono $(XUNIT) ClienteTpvpcLatente.Tests.dll -noshadow -parallel none

.PHONY: test
