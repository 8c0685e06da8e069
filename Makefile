# Builds the stand-in library (stubs/), the Security library, its tests and
# the example, and runs the tests under Mono.
STUBS  := build/libSecurityStubs.so
CONFIG := Release
NUGET  := $(or $(NUGET_PACKAGES),$(HOME)/.nuget/packages)
XUNIT  := $(NUGET)/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
PORT   ?= 9990

.PHONY: all test example clean

all: $(STUBS)
	dotnet build src/Security.csproj -c $(CONFIG)

$(STUBS): stubs/*.c
	mkdir -p build
	gcc -O2 -Wall -fPIC -shared -o $@ stubs/*.c -lssl -lcrypto -lz -lpthread

test: $(STUBS)
	dotnet build tests/Security.Tests.csproj -c $(CONFIG)
	cd tests/bin/$(CONFIG)/net48 && mono $(XUNIT) Security.Tests.dll -noshadow

example: $(STUBS)
	dotnet build example/Example.csproj -c $(CONFIG)
	mono example/bin/$(CONFIG)/net48/Example.exe $(PORT) example/server.crt example/server.key

clean:
	rm -rf build src/bin src/obj tests/bin tests/obj example/bin example/obj
