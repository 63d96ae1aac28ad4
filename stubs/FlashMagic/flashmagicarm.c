/*
 * flashmagicarm: a STAND-IN for flashmagicarm.dll, the Flash Magic library that
 * RenbeTo.NanoMaintenance/src/FlashMagic.cs imports. It is not Flash Magic and speaks to no
 * serial port: it is the programmer and the chip's flash together. The flash (512 KB, 4 KB
 * sectors, erased = 0xFF, programming can only clear bits) is kept in an image file; erase,
 * program and verify read the Intel HEX file they are given and act on that image.
 * Only the entry points the code calls are here: _fm_connect, _fm_disconnect, _fm_set_timeouts,
 * _fm_set_default_timeouts, _fm_erase (mode -2: the sectors the file uses), _fm_program,
 * _fm_verify. Each returns a pointer to the Result record {int result; 60 data bytes;
 * 400 characters of details}; result 1 is OK, negative values are FlashMagic.StatusT errors.
 * Progress callbacks: status 1 per erased sector (value = sector number), 3 per programmed
 * 1024 bytes and 6 per verified 512 bytes (value = address); a callback returning 0 cancels.
 *
 * The image file is $FLASHMAGIC_IMAGE, or flashmagicarm-flash.bin in $TMPDIR (else /tmp); it is
 * created erased when missing. The chip answers its bootloader (connect succeeds) only while the
 * file <image>.isp exists; whoever switches the controller into its bootloader creates it, and a
 * disconnect after a verify that passed deletes it (the controller restarts into the new
 * firmware). Without it, connect fails with ERROR_AUTOBAUD (-4), as a controller running its
 * application would.
 *
 * Build:
 *     mkdir -p stubs/FlashMagic/bin
 *     gcc -shared -fPIC -O2 -o stubs/FlashMagic/bin/libflashmagicarm.so stubs/FlashMagic/flashmagicarm.c
 * Mono loads it for DllImport("flashmagicarm.dll") with no mapping when it lies beside the assembly
 * that imports it (RenbeTo.NanoMaintenance.dll) or in a folder on LD_LIBRARY_PATH, e.g.
 *     LD_LIBRARY_PATH=$PWD/stubs/FlashMagic/bin mono TELRITRO.Brarara/bin/Debug/net48/Brarara.exe
 */

#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>

#define FLASH_SIZE 0x80000u
#define SECTOR_SIZE 4096u
#define WRITE_STEP 1024u
#define VERIFY_STEP 512u

enum { OK = 1, ERROR_AUTOBAUD = -4, ERROR_CONNECT = -7,
       ERROR_FILE = -9, ERROR_HEX_CHECKSUM = -11, ERROR_OPEN = -15, ERROR_UNSUPPORTED = -16,
       ERROR_VERIFY = -17, ERROR_CANCELLED = -20 };

typedef struct { int result; unsigned char data[60]; char details[400]; } fm_result;
typedef struct { int usingicp; int interfacetype; } fm_connectoptions;
typedef int (*fm_callback)(int status, unsigned int value, unsigned int value2, void *param);

static fm_result s_result;
static int s_connected;
static int s_verified;
static unsigned char s_flash[FLASH_SIZE];
static unsigned char s_file[FLASH_SIZE];
static unsigned char s_used[FLASH_SIZE];

static fm_result *done(int result, const char *format, ...)
{
    va_list args;
    memset(&s_result, 0, sizeof s_result);
    s_result.result = result;
    va_start(args, format);
    vsnprintf(s_result.details, sizeof s_result.details, format, args);
    va_end(args);
    return &s_result;
}

static void image_path(char *path, size_t size, const char *suffix)
{
    const char *image = getenv("FLASHMAGIC_IMAGE");
    const char *tmp = getenv("TMPDIR");
    if (image && *image)
        snprintf(path, size, "%s%s", image, suffix);
    else
        snprintf(path, size, "%s/flashmagicarm-flash.bin%s", tmp && *tmp ? tmp : "/tmp", suffix);
}

static int load_flash(void)
{
    char path[1024];
    FILE *f;
    memset(s_flash, 0xFF, FLASH_SIZE);
    image_path(path, sizeof path, "");
    f = fopen(path, "rb");
    if (f) {
        size_t n = fread(s_flash, 1, FLASH_SIZE, f);
        (void)n;
        fclose(f);
        return 1;
    }
    f = fopen(path, "wb");
    if (!f)
        return 0;
    fwrite(s_flash, 1, FLASH_SIZE, f);
    fclose(f);
    return 1;
}

static int save_flash(void)
{
    char path[1024];
    FILE *f;
    image_path(path, sizeof path, "");
    f = fopen(path, "wb");
    if (!f)
        return 0;
    fwrite(s_flash, 1, FLASH_SIZE, f);
    fclose(f);
    return 1;
}

static int hex(const char *s, int digits)
{
    int v = 0;
    for (; digits > 0; --digits, ++s) {
        int c = *s;
        v <<= 4;
        if (c >= '0' && c <= '9') v |= c - '0';
        else if (c >= 'A' && c <= 'F') v |= c - 'A' + 10;
        else if (c >= 'a' && c <= 'f') v |= c - 'a' + 10;
        else return -1;
    }
    return v;
}

/* Reads an Intel HEX file into s_file/s_used. Returns OK or an error code (details set). */
static int read_hex(const char *path)
{
    char line[600];
    unsigned int base = 0;
    int lineno = 0;
    FILE *f;
    memset(s_file, 0xFF, FLASH_SIZE);
    memset(s_used, 0, FLASH_SIZE);
    if (!path || !(f = fopen(path, "r"))) {
        done(ERROR_FILE, "cannot open %s", path ? path : "(null)");
        return ERROR_FILE;
    }
    while (fgets(line, sizeof line, f)) {
        int len, addr, type, sum, i;
        ++lineno;
        if (line[0] != ':')
            continue;
        len = hex(line + 1, 2);
        addr = hex(line + 3, 4);
        type = hex(line + 7, 2);
        if (len < 0 || addr < 0 || type < 0 || (int)strlen(line) < 11 + 2 * len) {
            fclose(f);
            done(ERROR_FILE, "%s:%d: not an Intel HEX record", path, lineno);
            return ERROR_FILE;
        }
        sum = len + (addr >> 8) + (addr & 0xFF) + type;
        for (i = 0; i <= len; ++i) {
            int b = hex(line + 9 + 2 * i, 2);
            if (b < 0) { sum = -1; break; }
            sum += b;
        }
        if (sum < 0 || (sum & 0xFF) != 0) {
            fclose(f);
            done(ERROR_HEX_CHECKSUM, "%s:%d: checksum error", path, lineno);
            return ERROR_HEX_CHECKSUM;
        }
        if (type == 0) {
            for (i = 0; i < len; ++i) {
                unsigned int a = base + (unsigned int)addr + (unsigned int)i;
                if (a >= FLASH_SIZE) {
                    fclose(f);
                    done(ERROR_FILE, "%s:%d: address 0x%X is outside the flash", path, lineno, a);
                    return ERROR_FILE;
                }
                s_file[a] = (unsigned char)hex(line + 9 + 2 * i, 2);
                s_used[a] = 1;
            }
        } else if (type == 1) {
            break;
        } else if (type == 2 && len == 2) {
            base = (unsigned int)hex(line + 9, 4) << 4;
        } else if (type == 4 && len == 2) {
            base = (unsigned int)hex(line + 9, 4) << 16;
        }
    }
    fclose(f);
    return OK;
}

static int any_used(unsigned int from, unsigned int count)
{
    unsigned int a;
    for (a = from; a < from + count && a < FLASH_SIZE; ++a)
        if (s_used[a])
            return 1;
    return 0;
}

fm_result *_fm_connect(double osc, int port, int baudrate, int device, int highspeed, int clocks,
                       int halfduplex, int hwconfig, int hwt1, int hwt2, unsigned char reserved1,
                       int maxbaudrate, fm_connectoptions *options)
{
    char flag[1024];
    FILE *f;
    image_path(flag, sizeof flag, ".isp");
    f = fopen(flag, "r");
    if (!f)
        return done(ERROR_AUTOBAUD, "no bootloader answers on COM%d (%s does not exist)", port, flag);
    fclose(f);
    if (!load_flash())
        return done(ERROR_OPEN, "cannot open the flash image");
    s_connected = 1;
    s_verified = 0;
    return done(OK, "connected on COM%d at %d baud, %.4f MHz, device 0x%X", port, baudrate, osc, device);
}

fm_result *_fm_disconnect(void)
{
    if (!s_connected)
        return done(ERROR_CONNECT, "not connected");
    s_connected = 0;
    if (s_verified) {
        char flag[1024];
        image_path(flag, sizeof flag, ".isp");
        remove(flag);
    }
    return done(OK, s_verified ? "disconnected; the controller restarts into its firmware" : "disconnected");
}

void _fm_set_timeouts(unsigned int shortTimeout, unsigned int longTimeout)
{
}

void _fm_set_default_timeouts(void)
{
}

fm_result *_fm_erase(int mode, unsigned int blocks, int protectisp, fm_callback callback,
                     void *callbackparam, const char *path)
{
    unsigned int sector, erased = 0;
    if (!s_connected)
        return done(ERROR_CONNECT, "not connected");
    if (mode != -2)
        return done(ERROR_UNSUPPORTED, "erase mode %d is not supported by the stand-in", mode);
    if (read_hex(path) != OK)
        return &s_result;
    for (sector = 0; sector < FLASH_SIZE / SECTOR_SIZE; ++sector) {
        if (!any_used(sector * SECTOR_SIZE, SECTOR_SIZE))
            continue;
        memset(s_flash + sector * SECTOR_SIZE, 0xFF, SECTOR_SIZE);
        ++erased;
        if (callback && !callback(1, sector, 0, callbackparam)) {
            save_flash();
            return done(ERROR_CANCELLED, "erase cancelled");
        }
    }
    if (!save_flash())
        return done(ERROR_OPEN, "cannot write the flash image");
    return done(OK, "erased %u sectors", erased);
}

fm_result *_fm_program(const char *path, int checksums, int fill, unsigned char fillbyte,
                       int protectisp, const char *jitcmd, const char *jitoptions, int jittimeout,
                       int finishopt, unsigned int options, fm_callback callback, void *callbackparam)
{
    unsigned int from, a, bytes = 0;
    if (!s_connected)
        return done(ERROR_CONNECT, "not connected");
    s_verified = 0;
    if (read_hex(path) != OK)
        return &s_result;
    for (from = 0; from < FLASH_SIZE; from += WRITE_STEP) {
        if (!any_used(from, WRITE_STEP))
            continue;
        for (a = from; a < from + WRITE_STEP; ++a)
            if (s_used[a]) {
                s_flash[a] &= s_file[a];
                ++bytes;
            }
        if (callback && !callback(3, from, 0, callbackparam)) {
            save_flash();
            return done(ERROR_CANCELLED, "programming cancelled");
        }
    }
    if (!save_flash())
        return done(ERROR_OPEN, "cannot write the flash image");
    return done(OK, "programmed %u bytes", bytes);
}

fm_result *_fm_verify(const char *path, int ignorechecksumlocs, fm_callback callback,
                      void *callbackparam)
{
    unsigned int from, a;
    if (!s_connected)
        return done(ERROR_CONNECT, "not connected");
    s_verified = 0;
    if (read_hex(path) != OK)
        return &s_result;
    for (from = 0; from < FLASH_SIZE; from += VERIFY_STEP) {
        if (!any_used(from, VERIFY_STEP))
            continue;
        for (a = from; a < from + VERIFY_STEP; ++a)
            if (s_used[a] && s_flash[a] != s_file[a])
                return done(ERROR_VERIFY, "verify failed at 0x%X: flash 0x%02X, file 0x%02X", a, s_flash[a], s_file[a]);
        if (callback && !callback(6, from, 0, callbackparam))
            return done(ERROR_CANCELLED, "verify cancelled");
    }
    s_verified = 1;
    return done(OK, "verified");
}
