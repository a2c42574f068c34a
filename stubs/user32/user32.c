/*
 * Stand-in for the Windows API user32.dll and the receiving program's window, built into
 * libuser32.so. Only the two calls that InvoiceAware makes: a window exists while a file of its
 * title is in the folder named by the environment variable USER32_WINDOWS (the current folder
 * when unset), and a WM_COPYDATA message sent to it is appended to that file as one line: dwData
 * in decimal, a space, the cbData bytes at lpData as sent, a newline.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define WM_COPYDATA 74
#define MAX_WINDOWS 64

/* The layout of COPYDATASTRUCT in src/InvoiceAware/PInvoke/TaxCardMsg.cs. */
typedef struct
{
    intptr_t dwData;
    uint32_t cbData;
    void *lpData;
} COPYDATASTRUCT;

/* The file of each window found so far; a window's handle is its index plus one. */
static char *windows[MAX_WINDOWS];
static int window_count;

/* Returns a nonzero handle when the window's file exists, else 0. */
intptr_t FindWindow(const char *className, const char *windowName)
{
    const char *dir = getenv("USER32_WINDOWS");
    char path[4096];
    int i;

    (void)className;
    if (windowName == NULL)
    {
        return 0;
    }
    snprintf(path, sizeof path, "%s/%s", dir != NULL && *dir != '\0' ? dir : ".", windowName);
    if (access(path, F_OK) != 0)
    {
        return 0;
    }
    for (i = 0; i < window_count; i++)
    {
        if (strcmp(windows[i], path) == 0)
        {
            return i + 1;
        }
    }
    if (window_count == MAX_WINDOWS)
    {
        return 0;
    }
    windows[window_count] = strdup(path);
    return ++window_count;
}

/* Appends a WM_COPYDATA message to the window's file; returns 1 when it is written, else 0. */
int SendMessage(intptr_t hWnd, int msg, int wParam, COPYDATASTRUCT *cds)
{
    FILE *file;

    (void)wParam;
    if (hWnd < 1 || hWnd > window_count || msg != WM_COPYDATA || cds == NULL)
    {
        return 0;
    }
    file = fopen(windows[hWnd - 1], "ab");
    if (file == NULL)
    {
        return 0;
    }
    fprintf(file, "%ld ", (long)cds->dwData);
    fwrite(cds->lpData, 1, cds->cbData, file);
    fputc('\n', file);
    fclose(file);
    return 1;
}
