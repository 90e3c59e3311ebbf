/* Part of the stand-in modem: loaded with LD_PRELOAD into the program. This sandbox's
   pseudo-terminals refuse the modem-line ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) that
   Mono's SerialPort.Open issues; for /dev/pts/* only, they are answered here from one set of
   lines. Every other call goes to the real ioctl. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include <sys/ioctl.h>
#include <unistd.h>

static int lines = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long request, ...)
{
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) {
        char proc[32], path[64];
        snprintf(proc, sizeof proc, "/proc/self/fd/%d", fd);
        ssize_t n = readlink(proc, path, sizeof path - 1);
        if (n > 0) {
            path[n] = 0;
            if (strncmp(path, "/dev/pts/", 9) == 0) {
                if (request == TIOCMGET) *(int *)arg = lines;
                else if (request == TIOCMSET) lines = *(int *)arg;
                else if (request == TIOCMBIS) lines |= *(int *)arg;
                else lines &= ~*(int *)arg;
                return 0;
            }
        }
    }
    int (*real_ioctl)(int, unsigned long, ...) = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    return real_ioctl(fd, request, arg);
}
