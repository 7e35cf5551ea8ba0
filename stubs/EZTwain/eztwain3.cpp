// Stand-in for the EZTwain Pro 3 scanning library (Eztwain3.dll): the TWAIN_* functions that
// Elredor.ContamaticaUtils' Scanner calls. The "device" is a folder of page images named by the
// environment setting EZTWAIN_SOURCE_DIR; acquiring reads its images in name order (any format
// libgdiplus decodes) and writes them as the pages of one multipage TIFF, at the resolution and
// pixel type set, as a scanner with a document feeder would.
// Build: g++ -shared -fPIC -O2 -o bin/libEztwain3.so eztwain3.cpp -ldl
#include <dirent.h>
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <algorithm>
#include <string>
#include <vector>

typedef int GpStatus;
struct GdiplusStartupInput { uint32_t version; void *callback; int suppressThread; int suppressCodecs; };
struct GpRect { int x, y, width, height; };
struct BitmapData { uint32_t width, height; int32_t stride; int32_t format; void *scan0; uintptr_t reserved; char pad[64]; };

static GpStatus (*GdiplusStartup)(uintptr_t *, const GdiplusStartupInput *, void *);
static GpStatus (*GdipLoadImageFromFile)(const uint16_t *, void **);
static GpStatus (*GdipGetImageWidth)(void *, uint32_t *);
static GpStatus (*GdipGetImageHeight)(void *, uint32_t *);
static GpStatus (*GdipBitmapLockBits)(void *, const GpRect *, uint32_t, int32_t, BitmapData *);
static GpStatus (*GdipBitmapUnlockBits)(void *, BitmapData *);
static GpStatus (*GdipDisposeImage)(void *);

static bool sourceOpen = false, hideUI = true, feeder = false, duplex = false, autoScan = false, multiTransfer = false;
static double resolution = 200;
static int pixelType = 2, xferCount = -1, blankPageMode = 0, autoDeskew = 0;
static std::string vendor;

static const char *SourceDir() { return getenv("EZTWAIN_SOURCE_DIR"); }

static std::vector<std::string> PageFiles()
{
    std::vector<std::string> files;
    const char *dir = SourceDir();
    DIR *d = dir ? opendir(dir) : NULL;
    if (!d) return files;
    static const char *exts[] = { ".png", ".jpg", ".jpeg", ".bmp", ".tif", ".tiff", ".gif" };
    for (struct dirent *e; (e = readdir(d)) != NULL;) {
        const char *dot = strrchr(e->d_name, '.');
        if (!dot) continue;
        for (const char *ext : exts)
            if (strcasecmp(dot, ext) == 0) { files.push_back(std::string(dir) + "/" + e->d_name); break; }
    }
    closedir(d);
    std::sort(files.begin(), files.end());
    return files;
}

static bool LoadGdiplus()
{
    static bool loaded = false;
    if (loaded) return true;
    void *lib = dlopen("libgdiplus.so.0", RTLD_NOW);
    if (!lib) lib = dlopen("libgdiplus.so", RTLD_NOW);
    if (!lib) return false;
    *(void **)&GdiplusStartup = dlsym(lib, "GdiplusStartup");
    *(void **)&GdipLoadImageFromFile = dlsym(lib, "GdipLoadImageFromFile");
    *(void **)&GdipGetImageWidth = dlsym(lib, "GdipGetImageWidth");
    *(void **)&GdipGetImageHeight = dlsym(lib, "GdipGetImageHeight");
    *(void **)&GdipBitmapLockBits = dlsym(lib, "GdipBitmapLockBits");
    *(void **)&GdipBitmapUnlockBits = dlsym(lib, "GdipBitmapUnlockBits");
    *(void **)&GdipDisposeImage = dlsym(lib, "GdipDisposeImage");
    uintptr_t token;
    GdiplusStartupInput input = { 1, NULL, 0, 0 };
    if (!GdiplusStartup || GdiplusStartup(&token, &input, NULL) != 0) return false;
    loaded = true;
    return true;
}

struct Page { uint32_t width, height; int samples; std::vector<uint8_t> pixels; };

// Decodes one image file into 8-bit RGB or gray rows.
static bool ReadPage(const std::string &file, Page &page)
{
    std::vector<uint16_t> wname;
    for (unsigned char c : file) wname.push_back(c);
    wname.push_back(0);
    void *image = NULL;
    if (GdipLoadImageFromFile(wname.data(), &image) != 0 || !image) return false;
    GdipGetImageWidth(image, &page.width);
    GdipGetImageHeight(image, &page.height);
    GpRect rect = { 0, 0, (int)page.width, (int)page.height };
    BitmapData data;
    memset(&data, 0, sizeof data);
    const int32_t format24bppRGB = 0x21808;
    if (GdipBitmapLockBits(image, &rect, 1, format24bppRGB, &data) != 0) { GdipDisposeImage(image); return false; }
    page.samples = pixelType == 2 ? 3 : 1;
    page.pixels.resize((size_t)page.width * page.height * page.samples);
    for (uint32_t y = 0; y < page.height; y++) {
        const uint8_t *row = (const uint8_t *)data.scan0 + (size_t)y * data.stride;
        uint8_t *out = &page.pixels[(size_t)y * page.width * page.samples];
        for (uint32_t x = 0; x < page.width; x++) {
            uint8_t b = row[3 * x], g = row[3 * x + 1], r = row[3 * x + 2];
            if (page.samples == 3) { out[3 * x] = r; out[3 * x + 1] = g; out[3 * x + 2] = b; }
            else {
                uint8_t gray = (uint8_t)((r * 299 + g * 587 + b * 114) / 1000);
                out[x] = pixelType == 0 ? (gray < 128 ? 0 : 255) : gray;
            }
        }
    }
    GdipBitmapUnlockBits(image, &data);
    GdipDisposeImage(image);
    return true;
}

static void Put16(FILE *f, uint16_t v) { fwrite(&v, 2, 1, f); }
static void Put32(FILE *f, uint32_t v) { fwrite(&v, 4, 1, f); }
static void Entry(FILE *f, uint16_t tag, uint16_t type, uint32_t count, uint32_t value)
{
    Put16(f, tag); Put16(f, type); Put32(f, count);
    if (type == 3 && count == 1) { Put16(f, (uint16_t)value); Put16(f, 0); } else Put32(f, value);
}

// Writes the pages as an uncompressed little-endian multipage TIFF.
static bool WriteTiff(const char *fileName, const std::vector<Page> &pages)
{
    FILE *f = fopen(fileName, "wb");
    if (!f) return false;
    fwrite("II*\0", 1, 4, f);
    Put32(f, 0);
    long nextLink = 4;
    uint32_t dpi = (uint32_t)(resolution > 0 ? resolution : 200);
    for (const Page &page : pages) {
        uint32_t dataOffset = (uint32_t)ftell(f);
        fwrite(page.pixels.data(), 1, page.pixels.size(), f);
        if (ftell(f) & 1) fputc(0, f);
        uint32_t bpsOffset = (uint32_t)ftell(f);
        Put16(f, 8); Put16(f, 8); Put16(f, 8);
        uint32_t resOffset = (uint32_t)ftell(f);
        Put32(f, dpi); Put32(f, 1);
        uint32_t ifdOffset = (uint32_t)ftell(f);
        fseek(f, nextLink, SEEK_SET);
        Put32(f, ifdOffset);
        fseek(f, ifdOffset, SEEK_SET);
        bool rgb = page.samples == 3;
        Put16(f, 12);
        Entry(f, 256, 4, 1, page.width);
        Entry(f, 257, 4, 1, page.height);
        if (rgb) Entry(f, 258, 3, 3, bpsOffset); else Entry(f, 258, 3, 1, 8);
        Entry(f, 259, 3, 1, 1);
        Entry(f, 262, 3, 1, rgb ? 2 : 1);
        Entry(f, 273, 4, 1, dataOffset);
        Entry(f, 277, 3, 1, page.samples);
        Entry(f, 278, 4, 1, page.height);
        Entry(f, 279, 4, 1, (uint32_t)page.pixels.size());
        Entry(f, 282, 5, 1, resOffset);
        Entry(f, 283, 5, 1, resOffset);
        Entry(f, 296, 3, 1, 2);
        nextLink = ftell(f);
        Put32(f, 0);
    }
    return fclose(f) == 0;
}

extern "C" {

void TWAIN_SetVendorKey(const char *vendorName, int key) { vendor = vendorName ? vendorName : ""; (void)key; }

int TWAIN_OpenDefaultSource() { sourceOpen = !PageFiles().empty(); return sourceOpen; }

int TWAIN_CloseSource() { bool was = sourceOpen; sourceOpen = false; return was; }

int TWAIN_SelectImageSource(void *hwnd) { (void)hwnd; return !PageFiles().empty(); }

void TWAIN_SetHideUI(int hide) { hideUI = hide != 0; }
int TWAIN_SetResolution(double dpi) { resolution = dpi; return sourceOpen; }
int TWAIN_SetPixelType(int type) { if (type < 0 || type > 2) return 0; pixelType = type; return sourceOpen; }
int TWAIN_SelectFeeder(int on) { feeder = on != 0; return sourceOpen; }
int TWAIN_EnableDuplex(int on) { duplex = on != 0; return sourceOpen; }
int TWAIN_SetBlankPageMode(int mode) { blankPageMode = mode; return sourceOpen; }
int TWAIN_SetAutoDeskew(int mode) { autoDeskew = mode; return sourceOpen; }
int TWAIN_SetXferCount(int count) { xferCount = count; return sourceOpen; }
int TWAIN_SetAutoScan(int on) { autoScan = on != 0; return sourceOpen; }
void TWAIN_SetMultiTransfer(int on) { multiTransfer = on != 0; }

// 0 when the file was written; -1 no source open, -2 no pages, -3 decoding or writing failed.
int TWAIN_AcquireMultipageFile(void *hwnd, const char *fileName)
{
    (void)hwnd;
    if (!sourceOpen) return -1;
    std::vector<std::string> files = PageFiles();
    if (xferCount >= 0 && (size_t)xferCount < files.size()) files.resize(xferCount);
    if (files.empty()) return -2;
    if (!LoadGdiplus()) return -3;
    std::vector<Page> pages(files.size());
    for (size_t i = 0; i < files.size(); i++)
        if (!ReadPage(files[i], pages[i])) return -3;
    return WriteTiff(fileName, pages) ? 0 : -3;
}

}
