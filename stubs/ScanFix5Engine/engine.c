/*
 * A plain stand-in for the native engine module DorreVik.Common.ScanFix5.5.0.62.0.ssm,
 * which its maker ships and which can't be had. It is written from WorkerImports'
 * declarations alone, so that the managed side's code can run: it keeps what it is given,
 * gives it back, and processes no image. Licensing stays in evaluation.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_ENGINES 64
#define MAX_IMAGES 256
#define MAX_STEPS 64

enum {
	ERR_ENGINE = 1, ERR_IMAGE, ERR_ARGUMENT, ERR_UNSUPPORTED_IMAGE, ERR_LICENSE, ERR_MEMORY,
	ERR_FILE, ERR_KIND, ERR_STREAM
};

/* The queue's steps, in the order of SF_Enhancements: the step, and whether its Insert and
 * Get calls take an options object and its Get...Result call a results object. */
#define STEPS(X) \
	X(Deskew, OPTIONS, RESULTS) X(Despeckle, OPTIONS, RESULTS) X(RemoveLines, OPTIONS, RESULTS) \
	X(Rotate, OPTIONS, NONE) X(Mirror, NONE, NONE) X(Flip, NONE, NONE) X(Negate, NONE, NONE) \
	X(Dilate, OPTIONS, NONE) X(Erode, OPTIONS, NONE) X(GetRectangle, OPTIONS, NONE) \
	X(SmoothZoom, NONE, NONE) X(Shear, OPTIONS, NONE) X(DetectBlankPage, OPTIONS, RESULTS) \
	X(DetectBlankRectangle, OPTIONS, RESULTS) X(CorrectNegativePage, OPTIONS, RESULTS) \
	X(RemoveBlobs, OPTIONS, RESULTS) X(RemoveDotShading, OPTIONS, RESULTS) \
	X(RemoveInverseText, OPTIONS, RESULTS) X(Rescale, OPTIONS, NONE) \
	X(SmoothObjects, OPTIONS, NONE) X(Binarize, OPTIONS, NONE) X(AutoBinarize, NONE, NONE) \
	X(RemoveBorder, OPTIONS, RESULTS) X(RemoveCombs, OPTIONS, RESULTS) \
	X(RegisterImage, OPTIONS, RESULTS)

#define STEP_KIND(step, options, results) STEP_##step,
enum { STEPS(STEP_KIND) STEP_KINDS };

/* ErrorInfo and RGBQUAD as WorkerImports marshals them. */
typedef struct {
	int number;
	char message[256];
} ErrorInfo;

typedef struct {
	uint8_t blue, green, red, reserved;
} RGBQUAD;

typedef int (*DesignRunProc)(int data);

typedef struct {
	int live, pegged;
	int runTime, evalMode, edition, debug, errorLevel;
	uint16_t *logFile;
	DesignRunProc designRun;
	int designRunData;
	int steps[MAX_STEPS], stepCount, results[MAX_STEPS], resultCount;
	uint16_t stream[MAX_STEPS * 3 + 1];
} Engine;

/* The engine's own copy of an image; resolution is in pixels per metre. */
typedef struct {
	intptr_t handle;
	int width, height, bpp, stride, nColors;
	float xres, yres;
	uint8_t *rows;
	RGBQUAD *palette;
} Image;

static Engine engines[MAX_ENGINES];
static Image *images[MAX_IMAGES];
static intptr_t lastHandle;

static int fail(ErrorInfo *e, int number, const char *format, ...)
{
	if (e) {
		va_list args;
		va_start(args, format);
		e->number = number;
		vsnprintf(e->message, sizeof e->message, format, args);
		va_end(args);
	}
	return number;
}

/* An engine ID is its slot plus one; its second (peg) ID adds MAX_ENGINES. */
static Engine *find_engine(int id)
{
	if (id < 1 || id > 2 * MAX_ENGINES)
		return NULL;
	Engine *engine = &engines[(id - 1) % MAX_ENGINES];
	return engine->live && (id <= MAX_ENGINES || engine->pegged) ? engine : NULL;
}

static int check_engine(int id, Engine **engine, ErrorInfo *e)
{
	*engine = find_engine(id);
	return *engine ? 0 : fail(e, ERR_ENGINE, "Engine ID %d is not live.", id);
}

/* The slot that holds the image of a handle; handle 0 finds an empty slot. */
static Image **find_image(intptr_t handle)
{
	for (int i = 0; i < MAX_IMAGES; i++)
		if (images[i] ? images[i]->handle == handle : handle == 0)
			return &images[i];
	return NULL;
}

/* Checks the engine ID and the image handle, as every call on an image does. */
static int check_image(int id, intptr_t handle, Image **image, ErrorInfo *e)
{
	Engine *engine;
	Image **slot = handle ? find_image(handle) : NULL;
	*image = slot ? *slot : NULL;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	return slot ? 0 : fail(e, ERR_IMAGE, "Image handle %ld is unknown or freed.", (long)handle);
}

static void free_image(Image *image)
{
	free(image->rows);
	free(image->palette);
	free(image);
}

/* Copies an image's description, rows and palette into a new image under a new handle. */
static int add_image(const Image *from, intptr_t *handle, ErrorInfo *e)
{
	Image **slot = find_image(0);
	Image *image = malloc(sizeof *image);
	if (image) {
		*image = *from;
		image->rows = malloc((size_t)from->stride * from->height);
		image->palette = malloc(sizeof(RGBQUAD) * (from->nColors ? from->nColors : 1));
	}
	if (!slot || !image || !image->rows || !image->palette) {
		if (image)
			free_image(image);
		return fail(e, ERR_MEMORY, "No room for another image.");
	}
	memcpy(image->rows, from->rows, (size_t)from->stride * from->height);
	memcpy(image->palette, from->palette, sizeof(RGBQUAD) * from->nColors);
	image->handle = *handle = ++lastHandle;
	*slot = image;
	return 0;
}

static int copy_image(int id, intptr_t from, intptr_t *to, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, from, &image, e);
	return status ? status : add_image(image, to, e);
}

static size_t u16len(const uint16_t *s)
{
	size_t n = 0;
	while (s[n])
		n++;
	return n;
}

/* UTF-16 to UTF-8, a code unit at a time, cut to fit size bytes. */
static char *to_utf8(const uint16_t *s, char *out, size_t size)
{
	size_t n = 0;
	for (; *s && n + 4 < size; s++) {
		if (*s < 0x80) {
			out[n++] = (char)*s;
		} else if (*s < 0x800) {
			out[n++] = (char)(0xC0 | *s >> 6);
			out[n++] = (char)(0x80 | (*s & 0x3F));
		} else {
			out[n++] = (char)(0xE0 | *s >> 12);
			out[n++] = (char)(0x80 | (*s >> 6 & 0x3F));
			out[n++] = (char)(0x80 | (*s & 0x3F));
		}
	}
	out[n] = 0;
	return out;
}

/* Instances and the DesignRun callback */

int WorkerInitialize(intptr_t *id)
{
	for (int i = 0; i < MAX_ENGINES; i++) {
		if (!engines[i].live) {
			memset(&engines[i], 0, sizeof engines[i]);
			engines[i].live = 1;
			*id = i + 1;
			return 0;
		}
	}
	return ERR_MEMORY;
}

/* Registers the callback and its data, then calls it once with that data. */
static int register_design_run(Engine *engine, DesignRunProc proc, int data)
{
	engine->designRun = proc;
	engine->designRunData = data;
	if (proc)
		proc(data);
	return 0;
}

int WorkerInitialize2(int id, intptr_t *pegId, DesignRunProc proc, int data)
{
	Engine *engine = find_engine(id);
	if (!engine)
		return ERR_ENGINE;
	engine->pegged = 1;
	*pegId = (engine - engines) + 1 + MAX_ENGINES;
	return register_design_run(engine, proc, data);
}

int DesignRun(int id, DesignRunProc proc, int data)
{
	Engine *engine = find_engine(id);
	return engine ? register_design_run(engine, proc, data) : ERR_ENGINE;
}

int WorkerDestroy(int id)
{
	Engine *engine = find_engine(id);
	if (!engine)
		return ERR_ENGINE;
	free(engine->logFile);
	engine->live = 0;
	return 0;
}

/* Licensing: nothing leaves evaluation. */

int UnlockControl(int pw0, int pw1, int pw2, int pw3)
{
	return ERR_LICENSE;
}

int WorkerIntegratorKey(int id, int pw0, int pw1, int pw2, int pw3)
{
	return 0;
}

int SetLicensedURL(const char *url)
{
	return ERR_LICENSE;
}

int WorkerNeedWatermark(int id)
{
	return 1;
}

int WorkerWatermarkHdib(int id, intptr_t *hdib)
{
	Image *image;
	return check_image(id, *hdib, &image, NULL);
}

/* Values an engine keeps and gives back */

#define ENGINE_SETTING(field, Set, Get) \
	int Set(int id, int value) \
	{ \
		Engine *engine = find_engine(id); \
		return engine ? (engine->field = value, 0) : ERR_ENGINE; \
	} \
	int Get(int id, int *value) \
	{ \
		Engine *engine = find_engine(id); \
		return engine ? (*value = engine->field, 0) : ERR_ENGINE; \
	}

ENGINE_SETTING(evalMode, WorkerSetEvalMode, WorkerGetEvalMode)
ENGINE_SETTING(edition, WorkerSetLicenseEdition, WorkerGetLicenseEdition)
ENGINE_SETTING(debug, WorkerSetDebug, WorkerGetDebug)

int WorkerSetRunTime(int id, int mode)
{
	Engine *engine = find_engine(id);
	return engine ? (engine->runTime = mode, 0) : ERR_ENGINE;
}

int WorkerSetErrorLevel(int id, int value, ErrorInfo *e)
{
	Engine *engine;
	int status = check_engine(id, &engine, e);
	if (!status)
		engine->errorLevel = value;
	return status;
}

int WorkerGetErrorLevel(int id, int *value)
{
	Engine *engine = find_engine(id);
	return engine ? (*value = engine->errorLevel, 0) : ERR_ENGINE;
}

int WorkerSetDebugLogFile(int id, const uint16_t *path, ErrorInfo *e)
{
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	free(engine->logFile);
	engine->logFile = NULL;
	if (path) {
		size_t size = (u16len(path) + 1) * sizeof *path;
		if (!(engine->logFile = malloc(size)))
			return fail(e, ERR_MEMORY, "No room for the log file's name.");
		memcpy(engine->logFile, path, size);
	}
	return 0;
}

int WorkerGetDebugLogFile(int id, uint16_t **path)
{
	Engine *engine = find_engine(id);
	return engine ? (*path = engine->logFile, 0) : ERR_ENGINE;
}

/* Appends the message and its value as a line to the log file, when one is set. */
int WorkerLogMessage(int id, const uint16_t *msg, int value, ErrorInfo *e)
{
	char path[1024], line[1024];
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	if (!engine->logFile)
		return 0;
	FILE *log = fopen(to_utf8(engine->logFile, path, sizeof path), "a");
	if (!log)
		return fail(e, ERR_FILE, "The log file %s can't be opened.", path);
	fprintf(log, "%s %d\n", msg ? to_utf8(msg, line, sizeof line) : "", value);
	fclose(log);
	return 0;
}

/* Images in and out */

int WorkerImportFromBitmap(int id, intptr_t *hdib, int bpp, int planes, int stride, int xres,
	int yres, int width, int height, int zeroColor, uint8_t *buf, int nColors,
	RGBQUAD *palette, ErrorInfo *e)
{
	Image image = { 0, width, height, bpp, stride, nColors, xres, yres, buf, palette };
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	if (bpp != 1 && bpp != 4 && bpp != 8 && bpp != 16 && bpp != 24 && bpp != 32)
		return fail(e, ERR_UNSUPPORTED_IMAGE, "An image of %d bits per pixel is not supported.", bpp);
	if (width <= 0 || height <= 0 || stride < (width * bpp + 7) / 8 || !buf || nColors < 0)
		return fail(e, ERR_ARGUMENT, "The bitmap's size, stride, buffer or palette is wrong.");
	return add_image(&image, hdib, e);
}

int WorkerImportFromBitmap24(int id, intptr_t *hdib, int bpp, int planes, int stride, int xres,
	int yres, int width, int height, uint8_t *buf, ErrorInfo *e)
{
	return WorkerImportFromBitmap(id, hdib, bpp, planes, stride, xres, yres, width, height, 0,
		buf, 0, NULL, e);
}

int WorkerImportFromHbitmap(int id, intptr_t *hdib, intptr_t hbitmap, ErrorInfo *e)
{
	return copy_image(id, hbitmap, hdib, e);
}

int WorkerExportToHbitmap(int id, intptr_t hdib, intptr_t *hbitmap, ErrorInfo *e)
{
	return copy_image(id, hdib, hbitmap, e);
}

int WorkerExportToHdib(int id, intptr_t hdib, intptr_t *newHdib, ErrorInfo *e)
{
	return copy_image(id, hdib, newHdib, e);
}

int WorkerFreeImage(int id, intptr_t hdib, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, hdib, &image, e);
	if (status)
		return status;
	*find_image(hdib) = NULL;
	free_image(image);
	return 0;
}

int WorkerGetImageWidth(int id, intptr_t hdib, int *width, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, hdib, &image, e);
	if (!status)
		*width = image->width;
	return status;
}

int WorkerGetImageHeight(int id, intptr_t hdib, int *height, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, hdib, &image, e);
	if (!status)
		*height = image->height;
	return status;
}

int WorkerGetImageResolution(int id, intptr_t hdib, float *xres, float *yres, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, hdib, &image, e);
	if (!status) {
		*xres = image->xres;
		*yres = image->yres;
	}
	return status;
}

int WorkerSetImageXResolution(int id, intptr_t *hdib, float xres, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, *hdib, &image, e);
	if (!status)
		image->xres = xres;
	return status;
}

int WorkerSetImageYResolution(int id, intptr_t *hdib, float yres, ErrorInfo *e)
{
	Image *image;
	int status = check_image(id, *hdib, &image, e);
	if (!status)
		image->yres = yres;
	return status;
}

/* Single operations: they check the engine and the image and leave the image as it is. */

static int image_operation(int id, intptr_t *hdib, ErrorInfo *e)
{
	Image *image;
	return check_image(id, *hdib, &image, e);
}

#define OPERATION(name) \
	int name(int id, intptr_t *hdib, ErrorInfo *e) \
	{ \
		return image_operation(id, hdib, e); \
	}
#define OPERATION_WITH_OPTIONS(name) \
	int name(int id, intptr_t *hdib, void *options, ErrorInfo *e) \
	{ \
		return image_operation(id, hdib, e); \
	}
#define OPERATION_WITH_RESULTS(name) \
	int name(int id, intptr_t *hdib, void *options, void *results, ErrorInfo *e) \
	{ \
		return image_operation(id, hdib, e); \
	}

OPERATION_WITH_RESULTS(WorkerDeskew)
OPERATION_WITH_RESULTS(WorkerDespeckle)
OPERATION_WITH_RESULTS(WorkerRemoveLines)
OPERATION(WorkerMirror)
OPERATION(WorkerFlip)
OPERATION(WorkerNegate)
OPERATION_WITH_OPTIONS(WorkerDilate)
OPERATION_WITH_OPTIONS(WorkerErode)
OPERATION(WorkerSmoothZoom)
OPERATION_WITH_RESULTS(WorkerDetectBlankPage)
OPERATION_WITH_RESULTS(WorkerDetectBlankRectangle)
OPERATION_WITH_RESULTS(WorkerCorrectNegativePage)
OPERATION_WITH_RESULTS(WorkerRemoveBlobs)
OPERATION_WITH_RESULTS(WorkerRemoveDotShading)
OPERATION_WITH_RESULTS(WorkerRemoveInverseText)
OPERATION_WITH_RESULTS(WorkerRemoveBorder)
OPERATION_WITH_RESULTS(WorkerRemoveCombs)
OPERATION_WITH_RESULTS(WorkerRegisterImage)

int WorkerRotate(int id, intptr_t *hdib, double angle, RGBQUAD *padColor, ErrorInfo *e)
{
	return image_operation(id, hdib, e);
}

int WorkerShear(int id, intptr_t *hdib, double degreesClockwise, RGBQUAD *padColor,
	ErrorInfo *e)
{
	return image_operation(id, hdib, e);
}

int WorkerGetRectangle(int id, intptr_t *hdib, int x, int y, int w, int h, int allowPadding,
	RGBQUAD *padColor, ErrorInfo *e)
{
	return image_operation(id, hdib, e);
}

int WorkerScale(int id, intptr_t *hdib, double horizontal, double vertical, ErrorInfo *e)
{
	return image_operation(id, hdib, e);
}

int WorkerSmoothObjects(int id, intptr_t *hdib, int amount, ErrorInfo *e)
{
	return image_operation(id, hdib, e);
}

int WorkerBinarize(int id, intptr_t *hdib, void *options, int autoBinarize, ErrorInfo *e)
{
	return image_operation(id, hdib, e);
}

/* The enhancement queue of an engine, and the results of its last execution */

static int insert_step(int id, int kind, int index, ErrorInfo *e)
{
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	if (index < 0 || index > engine->stepCount || engine->stepCount == MAX_STEPS)
		return fail(e, ERR_ARGUMENT, "No step can be inserted at index %d of %d steps.", index,
			engine->stepCount);
	memmove(&engine->steps[index + 1], &engine->steps[index],
		sizeof(int) * (engine->stepCount - index));
	engine->steps[index] = kind;
	engine->stepCount++;
	return 0;
}

/* The kind of the step, or of the result, at index. */
static int find_kind(int id, int index, int result, int *kind, ErrorInfo *e)
{
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	int count = result ? engine->resultCount : engine->stepCount;
	if (index < 0 || index >= count)
		return fail(e, ERR_ARGUMENT, "Index %d is outside the %d %s.", index, count,
			result ? "results" : "steps");
	*kind = (result ? engine->results : engine->steps)[index];
	return 0;
}

static int check_kind(int id, int kind, int index, int result, ErrorInfo *e)
{
	int found = -1;
	int status = find_kind(id, index, result, &found, e);
	if (status || found == kind)
		return status;
	return fail(e, ERR_KIND, "The %s at index %d is of kind %d, not %d.",
		result ? "result" : "step", index, found, kind);
}

#define PARAMETER_OPTIONS void *options,
#define PARAMETER_RESULTS void *results,
#define PARAMETER_NONE
#define QUEUE_CALLS(step, options, results) \
	int WorkerEnhancementsInsert##step(int id, PARAMETER_##options ErrorInfo *e, int index) \
	{ \
		return insert_step(id, STEP_##step, index, e); \
	} \
	int WorkerEnhancementsGet##step(int id, PARAMETER_##options ErrorInfo *e, int index) \
	{ \
		return check_kind(id, STEP_##step, index, 0, e); \
	} \
	int WorkerEnhancementsGet##step##Result(int id, PARAMETER_##results ErrorInfo *e, int index) \
	{ \
		return check_kind(id, STEP_##step, index, 1, e); \
	}

STEPS(QUEUE_CALLS)

int WorkerEnhancementsGetOptionType(int id, ErrorInfo *e, int index, int *kind)
{
	return find_kind(id, index, 0, kind, e);
}

int WorkerEnhancementsGetResultType(int id, ErrorInfo *e, int index, int *kind)
{
	return find_kind(id, index, 1, kind, e);
}

int WorkerEnhancementsGetCount(int id, ErrorInfo *e, int *count)
{
	Engine *engine;
	int status = check_engine(id, &engine, e);
	if (!status)
		*count = engine->stepCount;
	return status;
}

int WorkerEnhancementsGetResultsCount(int id, ErrorInfo *e, int *count)
{
	Engine *engine;
	int status = check_engine(id, &engine, e);
	if (!status)
		*count = engine->resultCount;
	return status;
}

int WorkerEnhancementsRemove(int id, ErrorInfo *e, int index)
{
	int kind;
	int status = find_kind(id, index, 0, &kind, e);
	if (status)
		return status;
	Engine *engine = find_engine(id);
	memmove(&engine->steps[index], &engine->steps[index + 1],
		sizeof(int) * (--engine->stepCount - index));
	return 0;
}

int WorkerEnhancementsClear(int id, ErrorInfo *e)
{
	Engine *engine;
	int status = check_engine(id, &engine, e);
	if (!status)
		engine->stepCount = 0;
	return status;
}

/* Runs the steps in order, as the single operations do, and records one result a step. */
int WorkerExecuteEnhancements(int id, intptr_t *hdib, ErrorInfo *e)
{
	int status = image_operation(id, hdib, e);
	if (status)
		return status;
	Engine *engine = find_engine(id);
	memcpy(engine->results, engine->steps, sizeof(int) * engine->stepCount);
	engine->resultCount = engine->stepCount;
	return 0;
}

/* The queue as text: the steps' kinds in decimal, joined by commas. */
int WorkerWriteToStream(int id, ErrorInfo *e, uint16_t **stream)
{
	char text[MAX_STEPS * 3 + 1] = "";
	int n = 0;
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	for (int i = 0; i < engine->stepCount; i++)
		n += sprintf(text + n, i ? ",%d" : "%d", engine->steps[i]);
	for (int i = 0; i <= n; i++)
		engine->stream[i] = (unsigned char)text[i];
	*stream = engine->stream;
	return 0;
}

int WorkerReadFromStream(int id, ErrorInfo *e, const uint16_t *stream)
{
	int steps[MAX_STEPS], count = 0;
	Engine *engine;
	if (check_engine(id, &engine, e))
		return ERR_ENGINE;
	for (const uint16_t *c = stream; c && *c;) {
		int kind = 0, digits = 0;
		for (; *c >= '0' && *c <= '9' && digits < 2; c++, digits++)
			kind = kind * 10 + (*c - '0');
		if (!digits || kind >= STEP_KINDS || count == MAX_STEPS || (*c == ',' ? !*++c : *c))
			return fail(e, ERR_STREAM, "The stream is not a list of steps.");
		steps[count++] = kind;
	}
	memcpy(engine->steps, steps, sizeof(int) * count);
	engine->stepCount = count;
	return 0;
}
