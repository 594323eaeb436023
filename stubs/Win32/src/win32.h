/*
 * Stand-in for the Windows system libraries that part 002 (CalleFen.Platform) calls: authz.dll,
 * advapi32.dll, cabinet.dll and kernel32.dll, and for the crypt32.dll and kernel32.dll functions of
 * part 006 (CalleFen.BackOffice.ObjectModel), and for the user32.dll function of part 007
 * (CalleFen.Platform.WinForms). This header holds the Windows types, constants and
 * security-descriptor helpers that the stand-in's files share. Mono maps the DLL names to this
 * library through the dllmap entries of CalleFen.Platform.dll.config (and of
 * CalleFen.BackOffice.ObjectModel.dll.config for 006, CalleFen.Platform.WinForms.dll.config for 007).
 *
 * Win32 error codes go to errno: Mono's SetLastError=true reads errno after the call, so
 * Marshal.GetLastWin32Error() returns them.
 */
#ifndef WIN32_STANDIN_H
#define WIN32_STANDIN_H

#include <errno.h>
#include <stddef.h>
#include <stdint.h>

typedef int BOOL;
#define TRUE 1
#define FALSE 0

#define EXPORT __attribute__((visibility("default")))

/* Win32 error codes */
#define ERROR_INVALID_FUNCTION 1
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_NOT_SUPPORTED 50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_TOKEN 1008
#define ERROR_INVALID_OWNER 1307
#define ERROR_INVALID_PRIMARY_GROUP 1308
#define ERROR_NO_SUCH_PRIVILEGE 1313
#define ERROR_PRIVILEGE_NOT_HELD 1314
#define ERROR_NONE_MAPPED 1332
#define ERROR_INVALID_SID 1337
#define ERROR_INVALID_SECURITY_DESCR 1338
#define ERROR_BAD_DESCRIPTOR_FORMAT 1361

static inline BOOL fail(int error)
{
	errno = error;
	return FALSE;
}

/* security descriptor control bits */
#define SE_DACL_PRESENT 0x0004
#define SE_DACL_DEFAULTED 0x0008
#define SE_SACL_PRESENT 0x0010
#define SE_SACL_DEFAULTED 0x0020
#define SE_DACL_AUTO_INHERITED 0x0400
#define SE_SACL_AUTO_INHERITED 0x0800
#define SE_DACL_PROTECTED 0x1000
#define SE_SACL_PROTECTED 0x2000
#define SE_SELF_RELATIVE 0x8000

/* ACE types and flags */
#define ACCESS_ALLOWED_ACE_TYPE 0
#define ACCESS_DENIED_ACE_TYPE 1
#define ACCESS_ALLOWED_OBJECT_ACE_TYPE 5
#define ACCESS_DENIED_OBJECT_ACE_TYPE 6
#define ACCESS_ALLOWED_CALLBACK_ACE_TYPE 9
#define ACCESS_DENIED_CALLBACK_ACE_TYPE 10
#define ACCESS_ALLOWED_CALLBACK_OBJECT_ACE_TYPE 11
#define ACCESS_DENIED_CALLBACK_OBJECT_ACE_TYPE 12
#define SYSTEM_MANDATORY_LABEL_ACE_TYPE 17

#define OBJECT_INHERIT_ACE 0x01
#define CONTAINER_INHERIT_ACE 0x02
#define NO_PROPAGATE_INHERIT_ACE 0x04
#define INHERIT_ONLY_ACE 0x08
#define INHERITED_ACE 0x10
#define AUDIT_ACE_FLAGS 0xC0

#define ACE_OBJECT_TYPE_PRESENT 0x1
#define ACE_INHERITED_OBJECT_TYPE_PRESENT 0x2

/* access mask bits */
#define READ_CONTROL 0x00020000u
#define WRITE_DAC 0x00040000u
#define ACCESS_SYSTEM_SECURITY 0x01000000u
#define MAXIMUM_ALLOWED 0x02000000u
#define GENERIC_ALL 0x10000000u
#define GENERIC_EXECUTE 0x20000000u
#define GENERIC_WRITE 0x40000000u
#define GENERIC_READ 0x80000000u

typedef struct {
	uint32_t GenericRead;
	uint32_t GenericWrite;
	uint32_t GenericExecute;
	uint32_t GenericAll;
} GENERIC_MAPPING;

typedef struct {
	uint8_t bytes[16];
} GUID;

/* SID_AND_ATTRIBUTES, as AuthzAddSidsToContext takes it and TOKEN_GROUPS holds it */
typedef struct {
	const uint8_t *Sid;
	uint32_t Attributes;
} SID_AND_ATTRIBUTES;

/* the absolute form of a security descriptor (SECURITY_DESCRIPTOR) */
typedef struct {
	uint8_t Revision;
	uint8_t Sbz1;
	uint16_t Control;
	uint8_t *Owner;
	uint8_t *Group;
	uint8_t *Sacl;
	uint8_t *Dacl;
} SECURITY_DESCRIPTOR;

/* One descriptor's parts; a NULL ACL with its present bit set is a NULL ACL. */
typedef struct {
	uint16_t control;
	const uint8_t *owner;
	const uint8_t *group;
	const uint8_t *sacl;
	const uint8_t *dacl;
} sd_parts;

/* A growing ACL: data holds the 8-byte ACL header and then the ACEs; acl_finish writes the header. */
typedef struct {
	uint8_t *data;
	size_t length;
	size_t capacity;
	int count;
	int object_aces;
} acl_buffer;

static inline uint16_t read16(const uint8_t *p) { return (uint16_t)(p[0] | p[1] << 8); }
static inline uint32_t read32(const uint8_t *p) { return (uint32_t)p[0] | (uint32_t)p[1] << 8 | (uint32_t)p[2] << 16 | (uint32_t)p[3] << 24; }
static inline void write16(uint8_t *p, uint16_t v) { p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); }
static inline void write32(uint8_t *p, uint32_t v) { write16(p, (uint16_t)v); write16(p + 2, (uint16_t)(v >> 16)); }

size_t sid_length(const uint8_t *sid);
int sid_valid(const uint8_t *sid);
int sid_equal(const uint8_t *a, const uint8_t *b);
int sid_is_well_known(const uint8_t *sid, uint8_t authority, uint32_t rid);

int acl_valid(const uint8_t *acl);
int acl_count(const uint8_t *acl);
const uint8_t *acl_first(const uint8_t *acl);
static inline const uint8_t *ace_next(const uint8_t *ace) { return ace + read16(ace + 2); }
int ace_is_object(const uint8_t *ace);
const uint8_t *ace_sid(const uint8_t *ace);
const uint8_t *ace_object_type(const uint8_t *ace);
const uint8_t *ace_inherited_object_type(const uint8_t *ace);

int sd_parse_relative(const uint8_t *sd, sd_parts *parts);
int sd_parse(const uint8_t *sd, sd_parts *parts);
size_t sd_length(const sd_parts *parts);
void sd_write(uint8_t *out, const sd_parts *parts);
uint8_t *sd_new(const sd_parts *parts);

int acl_init(acl_buffer *acl);
int acl_append(acl_buffer *acl, const uint8_t *ace, uint8_t flags, uint32_t mask, const uint8_t *sid);
const uint8_t *acl_finish(acl_buffer *acl);
void acl_free(acl_buffer *acl);

#endif
