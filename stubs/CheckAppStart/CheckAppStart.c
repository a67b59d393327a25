/*
 * CheckAppStart.c - stand-in for the native CheckAppStart.dll that the main program calls
 * through DllImport (007 Setting/Schedule.cs, CheckProcessExist): is another copy of the
 * program running? Built with gcc into libCheckAppStart.so; Mono maps "CheckAppStart.dll" to it.
 *
 *   int CheckProcessExist(void)
 *
 * The first call takes an exclusive lock (flock) on /tmp/<program>-<uid>.lock and keeps it for
 * the life of the process; <program> is the name of the .exe Mono runs (from
 * /proc/self/cmdline), else of the process. It returns 1 (true) only while another process
 * holds that lock; in the process that holds it every call returns 0.
 */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/file.h>

static int lock_fd = -1;

/* base name of the first argument ending in ".exe", else of argv[0] */
static void program_name(char *name, size_t size)
{
	char cmd[4096];
	FILE *f = fopen("/proc/self/cmdline", "r");
	size_t n = f ? fread(cmd, 1, sizeof cmd - 1, f) : 0;
	if (f) fclose(f);
	cmd[n] = 0;
	const char *pick = cmd;
	for (const char *a = cmd; a < cmd + n; a += strlen(a) + 1) {
		size_t len = strlen(a);
		if (len > 4 && strcasecmp(a + len - 4, ".exe") == 0) { pick = a; break; }
	}
	const char *base = strrchr(pick, '/');
	snprintf(name, size, "%s", base ? base + 1 : (*pick ? pick : "program"));
}

int CheckProcessExist(void)
{
	if (lock_fd >= 0)
		return 0;
	char name[256], path[512];
	program_name(name, sizeof name);
	snprintf(path, sizeof path, "/tmp/%s-%u.lock", name, (unsigned)getuid());
	int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0600);
	if (fd < 0)
		return 0;
	if (flock(fd, LOCK_EX | LOCK_NB) == 0) {
		lock_fd = fd;
		return 0;
	}
	close(fd);
	return 1;
}
