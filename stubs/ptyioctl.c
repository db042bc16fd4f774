/*
 * Stand-in for Mono's serial port on a pty: Mono's SerialPort.Open sets the modem lines (DTR,
 * RTS), and for a baud rate such as 384000 the line's custom divisor, with ioctl calls that a
 * pty refuses ("Inappropriate ioctl for device"). Loaded with LD_PRELOAD, this library lets
 * those calls succeed on a pty, so the program can open the printer stand-in's port. Every
 * other call goes through unchanged.
 *
 * Build: gcc -shared -fPIC -o ptyioctl.so ptyioctl.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <linux/serial.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC ||
         request == TIOCGSERIAL || request == TIOCSSERIAL))
    {
        /* A pty has no modem lines or divisor: report the lines up and an empty line setting,
           and take any change as done. */
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        else if (request == TIOCGSERIAL)
            memset(arg, 0, sizeof(struct serial_struct));
        return 0;
    }
    return rc;
}
