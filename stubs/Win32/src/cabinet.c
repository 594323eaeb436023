/*
 * Stand-in for the cabinet.dll FDI functions that part 002 calls (FDICreate, FDICopy, FDIDestroy).
 * Decompression is handed on to libmspack; every file access and allocation goes through the
 * caller's FDI callbacks, and the caller is told of the cabinet and of each file through its
 * notification callback, as FDI does. One cabinet at a time: no cabinet sets.
 */
#include <stdlib.h>
#include <string.h>

#include <mspack.h>

#include "win32.h"

#define _O_RDONLY 0x0000
#define _O_BINARY 0x8000
#define _S_IREAD 0x0100
#define _S_IWRITE 0x0080

#define _A_EXEC 0x40

typedef enum {
	fdintCABINET_INFO,
	fdintPARTIAL_FILE,
	fdintCOPY_FILE,
	fdintCLOSE_FILE_INFO,
	fdintNEXT_CABINET,
	fdintENUMERATE
} FDINOTIFICATIONTYPE;

enum {
	FDIERROR_NONE,
	FDIERROR_CABINET_NOT_FOUND,
	FDIERROR_NOT_A_CABINET,
	FDIERROR_UNKNOWN_CABINET_VERSION,
	FDIERROR_CORRUPT_CABINET,
	FDIERROR_ALLOC_FAIL,
	FDIERROR_BAD_COMPR_TYPE,
	FDIERROR_MDI_FAIL,
	FDIERROR_TARGET_FILE,
	FDIERROR_RESERVE_MISMATCH,
	FDIERROR_WRONG_CABINET,
	FDIERROR_USER_ABORT
};

typedef struct {
	int32_t erfOper;
	int32_t erfType;
	BOOL fError;
} ERF;

typedef struct {
	int32_t cb;
	char *psz1;
	char *psz2;
	char *psz3;
	void *pv;
	intptr_t hf;
	uint16_t date;
	uint16_t time;
	uint16_t attribs;
	uint16_t setID;
	uint16_t iCabinet;
	uint16_t iFolder;
	int32_t fdie;
} FDINOTIFICATION;

typedef void *(*PFNALLOC)(uint32_t cb);
typedef void (*PFNFREE)(void *pv);
typedef intptr_t (*PFNOPEN)(const char *pszFile, int oflag, int pmode);
typedef uint32_t (*PFNREAD)(intptr_t hf, void *pv, uint32_t cb);
typedef uint32_t (*PFNWRITE)(intptr_t hf, void *pv, uint32_t cb);
typedef int (*PFNCLOSE)(intptr_t hf);
typedef int32_t (*PFNSEEK)(intptr_t hf, int32_t dist, int seektype);
typedef intptr_t (*PFNFDINOTIFY)(FDINOTIFICATIONTYPE fdint, FDINOTIFICATION *pfdin);

typedef struct {
	PFNALLOC alloc;
	PFNFREE free;
	PFNOPEN open;
	PFNREAD read;
	PFNWRITE write;
	PFNCLOSE close;
	PFNSEEK seek;
	ERF *erf;
} fdi_context;

/* libmspack's I/O, over the FDI callbacks; output_handle is the file the caller opened for the entry being extracted */
typedef struct {
	fdi_context *fdi;
	intptr_t output_handle;
} fdi_system;

/*
 * The FDICopy running on this thread. libmspack hands its callbacks copies of the mspack_system
 * (and its free has no system argument), so they find the FDI context here.
 */
static __thread fdi_system *current_system;

/* what libmspack holds as a struct mspack_file */
typedef struct {
	fdi_system *system;
	intptr_t handle;
	int owned;
} fdi_file;

/* the name under which libmspack opens the caller's output file */
static const char output_name[] = "<FDI output>";

static struct mspack_file *system_open(struct mspack_system *self, const char *filename, int mode)
{
	fdi_system *system = current_system;
	(void)self;
	intptr_t handle;
	int owned = 1;
	if (filename == output_name && mode == MSPACK_SYS_OPEN_WRITE) {
		handle = system->output_handle;
		owned = 0;
	}
	else if (mode == MSPACK_SYS_OPEN_READ)
		handle = system->fdi->open(filename, _O_BINARY | _O_RDONLY, _S_IREAD | _S_IWRITE);
	else
		return NULL;
	if (handle == -1)
		return NULL;

	fdi_file *file = system->fdi->alloc(sizeof(fdi_file));
	if (file == NULL) {
		if (owned)
			system->fdi->close(handle);
		return NULL;
	}
	file->system = system;
	file->handle = handle;
	file->owned = owned;
	return (struct mspack_file *)file;
}

/* The output file stays open: the caller closes it on fdintCLOSE_FILE_INFO. */
static void system_close(struct mspack_file *mspack_file)
{
	fdi_file *file = (fdi_file *)mspack_file;
	if (file->owned)
		file->system->fdi->close(file->handle);
	file->system->fdi->free(file);
}

static int system_read(struct mspack_file *mspack_file, void *buffer, int bytes)
{
	fdi_file *file = (fdi_file *)mspack_file;
	uint32_t read = file->system->fdi->read(file->handle, buffer, (uint32_t)bytes);
	return read == UINT32_MAX ? -1 : (int)read;
}

static int system_write(struct mspack_file *mspack_file, void *buffer, int bytes)
{
	fdi_file *file = (fdi_file *)mspack_file;
	uint32_t written = file->system->fdi->write(file->handle, buffer, (uint32_t)bytes);
	return written == UINT32_MAX ? -1 : (int)written;
}

static int system_seek(struct mspack_file *mspack_file, off_t offset, int mode)
{
	fdi_file *file = (fdi_file *)mspack_file;
	if (offset < INT32_MIN || offset > INT32_MAX)
		return -1;
	return file->system->fdi->seek(file->handle, (int32_t)offset, mode) == -1 ? -1 : 0;
}

static off_t system_tell(struct mspack_file *mspack_file)
{
	fdi_file *file = (fdi_file *)mspack_file;
	return file->system->fdi->seek(file->handle, 0, MSPACK_SYS_SEEK_CUR);
}

static void system_message(struct mspack_file *file, const char *format, ...)
{
	(void)file; (void)format;
}

static void *system_alloc(struct mspack_system *self, size_t bytes)
{
	(void)self;
	return bytes > UINT32_MAX ? NULL : current_system->fdi->alloc((uint32_t)bytes);
}

static void system_free(void *pointer)
{
	if (pointer != NULL)
		current_system->fdi->free(pointer);
}

static void system_copy(void *source, void *destination, size_t bytes)
{
	memmove(destination, source, bytes);
}

static BOOL fdi_error(ERF *erf, int error)
{
	erf->erfOper = error;
	erf->erfType = 0;
	erf->fError = TRUE;
	return FALSE;
}

static int fdi_error_of(int mspack_error)
{
	switch (mspack_error) {
	case MSPACK_ERR_OPEN: return FDIERROR_CABINET_NOT_FOUND;
	case MSPACK_ERR_SIGNATURE: return FDIERROR_NOT_A_CABINET;
	case MSPACK_ERR_NOMEMORY: return FDIERROR_ALLOC_FAIL;
	case MSPACK_ERR_WRITE: return FDIERROR_TARGET_FILE;
	case MSPACK_ERR_READ: case MSPACK_ERR_SEEK: case MSPACK_ERR_DATAFORMAT: case MSPACK_ERR_CHECKSUM: case MSPACK_ERR_DECRUNCH:
		return FDIERROR_CORRUPT_CABINET;
	default: return FDIERROR_MDI_FAIL;
	}
}

EXPORT void *FDICreate(PFNALLOC pfnalloc, PFNFREE pfnfree, PFNOPEN pfnopen, PFNREAD pfnread, PFNWRITE pfnwrite,
	PFNCLOSE pfnclose, PFNSEEK pfnseek, int cpuType, ERF *perf)
{
	(void)cpuType;
	if (perf == NULL)
		return NULL;
	fdi_context *context = pfnalloc(sizeof(fdi_context));
	if (context == NULL) {
		fdi_error(perf, FDIERROR_ALLOC_FAIL);
		return NULL;
	}
	*context = (fdi_context){ pfnalloc, pfnfree, pfnopen, pfnread, pfnwrite, pfnclose, pfnseek, perf };
	perf->fError = FALSE;
	return context;
}

static void file_notification(FDINOTIFICATION *notification, const struct mscabd_file *file, void *user)
{
	memset(notification, 0, sizeof(*notification));
	notification->cb = (int32_t)file->length;
	notification->psz1 = file->filename;
	notification->pv = user;
	notification->date = (uint16_t)(((file->date_y - 1980) << 9) | (file->date_m << 5) | file->date_d);
	notification->time = (uint16_t)((file->time_h << 11) | (file->time_m << 5) | (file->time_s / 2));
	notification->attribs = (uint16_t)file->attribs;
}

/* Extracts each file of the cabinet into the file that the caller's fdintCOPY_FILE answer opened. */
static int copy_files(fdi_system *system, struct mscab_decompressor *decompressor, struct mscabd_cabinet *cabinet,
	char *cabinetPath, PFNFDINOTIFY notify, void *user)
{
	FDINOTIFICATION notification;
	memset(&notification, 0, sizeof(notification));
	notification.psz1 = cabinet->nextname != NULL ? cabinet->nextname : "";
	notification.psz2 = cabinet->nextinfo != NULL ? cabinet->nextinfo : "";
	notification.psz3 = cabinetPath;
	notification.pv = user;
	notification.setID = cabinet->set_id;
	notification.iCabinet = cabinet->set_index;
	if (notify(fdintCABINET_INFO, &notification) == -1)
		return FDIERROR_USER_ABORT;

	for (struct mscabd_file *file = cabinet->files; file != NULL; file = file->next) {
		file_notification(&notification, file, user);
		intptr_t handle = notify(fdintCOPY_FILE, &notification);
		if (handle == -1)
			return FDIERROR_USER_ABORT;
		if (handle == 0)
			continue;

		system->output_handle = handle;
		int error = decompressor->extract(decompressor, file, output_name);
		if (error != MSPACK_ERR_OK) {
			system->fdi->close(handle);
			return fdi_error_of(error);
		}

		file_notification(&notification, file, user);
		notification.hf = handle;
		notification.cb = (file->attribs & _A_EXEC) ? 1 : 0;
		intptr_t result = notify(fdintCLOSE_FILE_INFO, &notification);
		if (result == -1 || result == 0)
			return FDIERROR_USER_ABORT;
	}
	return FDIERROR_NONE;
}

EXPORT BOOL FDICopy(fdi_context *hfdi, const char *pszCabinet, const char *pszCabPath, int flags, PFNFDINOTIFY pfnfdin,
	void *pfnfdid, void *pvUser)
{
	(void)flags; (void)pfnfdid;
	if (hfdi == NULL || pszCabinet == NULL || pfnfdin == NULL)
		return FALSE;

	size_t length = (pszCabPath != NULL ? strlen(pszCabPath) : 0) + strlen(pszCabinet) + 1;
	char *path = hfdi->alloc((uint32_t)length);
	if (path == NULL)
		return fdi_error(hfdi->erf, FDIERROR_ALLOC_FAIL);
	strcpy(path, pszCabPath != NULL ? pszCabPath : "");
	strcat(path, pszCabinet);

	struct mspack_system mspack = {
		system_open, system_close, system_read, system_write, system_seek, system_tell, system_message,
		system_alloc, system_free, system_copy, NULL
	};
	fdi_system system = { hfdi, -1 };
	fdi_system *outer = current_system;
	current_system = &system;

	int error = FDIERROR_NONE;
	struct mscab_decompressor *decompressor = mspack_create_cab_decompressor(&mspack);
	if (decompressor == NULL)
		error = FDIERROR_ALLOC_FAIL;
	else {
		struct mscabd_cabinet *cabinet = decompressor->open(decompressor, path);
		if (cabinet == NULL)
			error = fdi_error_of(decompressor->last_error(decompressor));
		else {
			char *cabinetPath = (char *)(pszCabPath != NULL ? pszCabPath : "");
			error = copy_files(&system, decompressor, cabinet, cabinetPath, pfnfdin, pvUser);
			decompressor->close(decompressor, cabinet);
		}
		mspack_destroy_cab_decompressor(decompressor);
	}

	current_system = outer;
	hfdi->free(path);
	if (error != FDIERROR_NONE)
		return fdi_error(hfdi->erf, error);
	hfdi->erf->fError = FALSE;
	return TRUE;
}

EXPORT BOOL FDIDestroy(fdi_context *hfdi)
{
	if (hfdi == NULL)
		return FALSE;
	hfdi->free(hfdi);
	return TRUE;
}
