# 构建替代品和测试；make test 跑全部测试；make run 在 http://localhost/ 上运行网站
SHELL = /bin/bash
# 模板以 Encoding.Default 读取：在 Mono 上要 UTF-8 的 locale
export LANG = C.UTF-8
MCS = mcs -nologo -debug
SQLSERVER = stubs/sqlserver/bin/sqlserver.exe
FCKEDITOR = src/bin/FredCK.FCKeditorV2.dll
TESTS = tests/bin/SiteTests.dll

all: $(SQLSERVER) $(FCKEDITOR) $(TESTS)

$(SQLSERVER): stubs/sqlserver/*.cs
	mkdir -p $(dir $@)
	$(MCS) -r:Mono.Data.Sqlite -r:System.Data $^ -out:$@

$(FCKEDITOR): stubs/FredCK.FCKeditorV2/*.cs
	mkdir -p $(dir $@)
	$(MCS) -target:library -r:System.Web $^ -out:$@

$(TESTS): tests/*.cs
	mkdir -p $(dir $@)
	$(MCS) -target:library -pkg:nunit -r:System.Web -r:System.Data -r:System.Configuration $^ -out:$@

test: all
	cd tests/bin && nunit-console SiteTests.dll -nologo -noshadow | tee output.txt; \
	status=$${PIPESTATUS[0]}; \
	sed -n 's/^Tests run: \([0-9]*\), Errors: \([0-9]*\), Failures: \([0-9]*\).*/\1 \2 \3/p' output.txt \
	  | awk '{ print $$1 - $$2 - $$3 " passed, " $$2 + $$3 " failed" }'; exit $$status

run: all
	mkdir -p run src/upfile/pro
	trap 'kill 0' INT TERM EXIT; \
	mono $(SQLSERVER) run/web.db src/App_Data/schema.sql & \
	fastcgi-mono-server4 /applications=/:$(CURDIR)/src/ /socket=tcp:127.0.0.1:9000 & \
	nginx -p $(CURDIR)/ -c nginx.conf & \
	wait

.PHONY: all test run
