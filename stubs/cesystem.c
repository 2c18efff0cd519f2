/*
 * STAND-IN for the Windows CE system libraries coredll.dll and aygshell.dll. The build compiles
 * this file into libcoredll.so and libaygshell.so beside the exe, where Mono looks for those
 * names. Each function only prints on stderr what it was asked and returns success; the clock of
 * this machine is never changed.
 */
#include <stdio.h>
#include <stdint.h>

typedef struct
{
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* Prints a UTF-16 string as plain text. */
static void print_wide(const uint16_t *s)
{
    for (; s && *s; s++)
        fputc(*s < 128 ? *s : '?', stderr);
}

int TouchCalibrate(void)
{
    fprintf(stderr, "coredll: TouchCalibrate\n");
    return 1;
}

int PlaySound(const uint16_t *sound, void *module, unsigned int flags)
{
    fprintf(stderr, "coredll: PlaySound flags 0x%x file ", flags);
    print_wide(sound);
    fputc('\n', stderr);
    return 1;
}

int SetLocalTime(const SYSTEMTIME *t)
{
    fprintf(stderr, "coredll: SetLocalTime %04u-%02u-%02u %02u:%02u:%02u\n",
            t->wYear, t->wMonth, t->wDay, t->wHour, t->wMinute, t->wSecond);
    return 1;
}

int SHFullScreen(void *hwnd, unsigned int flags)
{
    fprintf(stderr, "aygshell: SHFullScreen flags 0x%x\n", flags);
    return 1;
}
