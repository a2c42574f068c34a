.PHONY: build test

build: stubs/user32/libuser32.so
	dotnet build example/Example.csproj
	dotnet build tests/InvoiceAware.Tests.csproj

test: build
	dotnet test tests/InvoiceAware.Tests.csproj --no-build

stubs/user32/libuser32.so: stubs/user32/user32.c
	gcc -shared -fPIC -Wall -O2 -o $@ $<
