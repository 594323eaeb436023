/*
 * Stand-in for the advapi32.dll functions that part 002 calls: private object security
 * (CreatePrivateObjectSecurityEx, SetPrivateObjectSecurityEx, DestroyPrivateObjectSecurity), the
 * descriptor queries and MakeSelfRelativeSD, LookupPrivilegeValueW, AdjustTokenPrivileges and
 * LsaClose.
 *
 * The stand-in has no access tokens and no LSA: where Windows would take an owner, a primary group
 * or a default DACL from a token, it fails with ERROR_NO_TOKEN; the owner and privilege checks
 * that a token would allow are not made.
 */
#include <stdlib.h>
#include <string.h>

#include "win32.h"

#define OWNER_SECURITY_INFORMATION 0x01
#define GROUP_SECURITY_INFORMATION 0x02
#define DACL_SECURITY_INFORMATION 0x04
#define SACL_SECURITY_INFORMATION 0x08
#define LABEL_SECURITY_INFORMATION 0x10

#define SEF_DACL_AUTO_INHERIT 0x01
#define SEF_SACL_AUTO_INHERIT 0x02
#define SEF_DEFAULT_OWNER_FROM_PARENT 0x20
#define SEF_DEFAULT_GROUP_FROM_PARENT 0x40

#define ERROR_UNKNOWN_REVISION 1305
#define ERROR_RPC_SERVER_UNAVAILABLE 1722
#define STATUS_INVALID_HANDLE 0xC0000008u

#define GENERIC_BITS (GENERIC_READ | GENERIC_WRITE | GENERIC_EXECUTE | GENERIC_ALL)

/* which ACEs of an ACL a step takes: all, all but mandatory labels, or only labels */
enum { ACES_ALL, ACES_NO_LABELS, ACES_LABELS };

struct acl_bits {
	uint16_t present, defaulted, protect, auto_inherited;
	uint32_t sef_auto_inherit;
	int is_dacl;
};

static const struct acl_bits DACL_BITS = { SE_DACL_PRESENT, SE_DACL_DEFAULTED, SE_DACL_PROTECTED, SE_DACL_AUTO_INHERITED, SEF_DACL_AUTO_INHERIT, 1 };
static const struct acl_bits SACL_BITS = { SE_SACL_PRESENT, SE_SACL_DEFAULTED, SE_SACL_PROTECTED, SE_SACL_AUTO_INHERITED, SEF_SACL_AUTO_INHERIT, 0 };

/* the new object's owner and group (for CREATOR OWNER and CREATOR GROUP) and its mapping */
typedef struct {
	const uint8_t *owner;
	const uint8_t *group;
	const GENERIC_MAPPING *mapping;
} ace_context;

static const uint8_t *part_acl(const sd_parts *parts, const struct acl_bits *bits)
{
	return bits->is_dacl ? parts->dacl : parts->sacl;
}

static int ace_taken(const uint8_t *ace, int which)
{
	if (which == ACES_ALL)
		return 1;
	return (ace[0] == SYSTEM_MANDATORY_LABEL_ACE_TYPE) == (which == ACES_LABELS);
}

static uint32_t map_generic(uint32_t mask, const GENERIC_MAPPING *mapping)
{
	if (mask & GENERIC_READ)
		mask |= mapping->GenericRead;
	if (mask & GENERIC_WRITE)
		mask |= mapping->GenericWrite;
	if (mask & GENERIC_EXECUTE)
		mask |= mapping->GenericExecute;
	if (mask & GENERIC_ALL)
		mask |= mapping->GenericAll;
	return mask & ~GENERIC_BITS;
}

/* S-1-3-0 (CREATOR OWNER) and S-1-3-1 (CREATOR GROUP) stand for the object's owner and group. */
static const uint8_t *object_sid(const uint8_t *sid, const ace_context *context)
{
	if (sid_is_well_known(sid, 3, 0))
		return context->owner;
	if (sid_is_well_known(sid, 3, 1))
		return context->group;
	return sid;
}

/*
 * Adds an ACE as it applies to the object: where it is effective, with generic rights mapped and
 * creator SIDs replaced; where it also inherits further and needed either, the original follows as
 * an inherit-only ACE. flags holds the bits every copy keeps (inherited, audit).
 */
static int add_ace(acl_buffer *acl, const uint8_t *ace, uint8_t flags, int effective, int further, uint8_t inherit, const ace_context *context)
{
	const uint8_t *sid = ace_sid(ace);
	if (sid == NULL)
		return acl_append(acl, ace, ace[1], 0, NULL);

	uint32_t mask = read32(ace + 4);
	int needs_mapping = (mask & GENERIC_BITS) != 0 || object_sid(sid, context) != sid;
	if (effective && further && !needs_mapping)
		return acl_append(acl, ace, flags | inherit, mask, NULL);
	if (effective && !acl_append(acl, ace, flags, map_generic(mask, context->mapping), object_sid(sid, context)))
		return 0;
	if (further && !acl_append(acl, ace, flags | inherit | INHERIT_ONLY_ACE, mask, NULL))
		return 0;
	return 1;
}

/* The ACEs of a parent's ACL that a new child inherits, in the parent's order. */
static int inherit_aces(acl_buffer *acl, const uint8_t *parent_acl, int container, const GUID *object_type, uint8_t inherited, const ace_context *context)
{
	const uint8_t *ace = acl_first(parent_acl);
	for (int i = 0; i < acl_count(parent_acl); i++, ace = ace_next(ace)) {
		uint8_t flags = ace[1];
		const uint8_t *type = ace_inherited_object_type(ace);
		int type_matches = type == NULL || (object_type != NULL && memcmp(type, object_type, 16) == 0);
		int effective, further;
		if (container) {
			effective = (flags & CONTAINER_INHERIT_ACE) && type_matches;
			further = !(flags & NO_PROPAGATE_INHERIT_ACE) && (flags & (OBJECT_INHERIT_ACE | CONTAINER_INHERIT_ACE));
		} else {
			effective = (flags & OBJECT_INHERIT_ACE) && type_matches;
			further = 0;
		}
		if ((effective || further) && !add_ace(acl, ace, inherited | (flags & AUDIT_ACE_FLAGS), effective, further,
			flags & (OBJECT_INHERIT_ACE | CONTAINER_INHERIT_ACE), context))
			return 0;
	}
	return 1;
}

/* An object's own ACEs; with auto-inheritance the ones marked inherited are left to the parent. */
static int explicit_aces(acl_buffer *acl, const uint8_t *source, int container, int skip_inherited, int which, const ace_context *context)
{
	const uint8_t *ace = acl_first(source);
	for (int i = 0; i < acl_count(source); i++, ace = ace_next(ace)) {
		uint8_t flags = ace[1];
		if (!ace_taken(ace, which) || (skip_inherited && (flags & INHERITED_ACE)))
			continue;
		if (!add_ace(acl, ace, flags & (INHERITED_ACE | AUDIT_ACE_FLAGS), !(flags & INHERIT_ONLY_ACE),
			container && (flags & (OBJECT_INHERIT_ACE | CONTAINER_INHERIT_ACE)),
			flags & (OBJECT_INHERIT_ACE | CONTAINER_INHERIT_ACE | NO_PROPAGATE_INHERIT_ACE), context))
			return 0;
	}
	return 1;
}

static int copy_aces(acl_buffer *acl, const uint8_t *source, int only_inherited, int which)
{
	const uint8_t *ace = acl_first(source);
	for (int i = 0; source != NULL && i < acl_count(source); i++, ace = ace_next(ace))
		if (ace_taken(ace, which) && (!only_inherited || (ace[1] & INHERITED_ACE)) && !acl_append(acl, ace, ace[1], read32(ace + 4), NULL))
			return 0;
	return 1;
}

/* result of building one ACL */
enum { ACL_FAILED = -1, ACL_ABSENT, ACL_BUILT, ACL_NULL };

/* The new object's DACL or SACL from its parent and its creator (CreatePrivateObjectSecurityEx). */
static int create_acl(acl_buffer *acl, uint16_t *control, const struct acl_bits *bits, const sd_parts *parent, const sd_parts *creator,
	int container, const GUID *object_type, uint32_t flags, const ace_context *context)
{
	int creator_present = creator != NULL && (creator->control & bits->present);
	int creator_explicit = creator_present && !(creator->control & bits->defaulted);
	int protect = creator_present && (creator->control & bits->protect);
	int auto_inherit = parent != NULL && (flags & bits->sef_auto_inherit);
	const uint8_t *creator_acl = creator_present ? part_acl(creator, bits) : NULL;
	const uint8_t *parent_acl = parent != NULL ? part_acl(parent, bits) : NULL;
	int result = ACL_BUILT;

	acl_buffer inherited;
	if (!acl_init(&inherited))
		return ACL_FAILED;
	if (parent_acl != NULL && !protect && !inherit_aces(&inherited, parent_acl, container, object_type, auto_inherit ? INHERITED_ACE : 0, context))
		result = ACL_FAILED;
	else if (creator_explicit || (creator_present && inherited.count == 0)) {
		// the creator's own ACL, and with auto-inheritance the parent's inheritable ACEs after it
		if (creator_acl == NULL && !(auto_inherit && inherited.count > 0))
			result = ACL_NULL;
		else if ((creator_acl != NULL && !explicit_aces(acl, creator_acl, container, auto_inherit, ACES_ALL, context))
			|| (creator_explicit && auto_inherit && !copy_aces(acl, acl_finish(&inherited), 0, ACES_ALL)))
			result = ACL_FAILED;
	}
	else if (inherited.count > 0) {
		if (!copy_aces(acl, acl_finish(&inherited), 0, ACES_ALL))
			result = ACL_FAILED;
	}
	else if (bits->is_dacl) {
		// Windows takes the token's default DACL here
		acl_free(&inherited);
		errno = ERROR_NO_TOKEN;
		return ACL_FAILED;
	}
	else
		result = ACL_ABSENT;
	acl_free(&inherited);

	if (result == ACL_FAILED)
		errno = ERROR_NOT_ENOUGH_MEMORY;
	else if (result != ACL_ABSENT)
		*control |= bits->present | (protect ? bits->protect : 0) | (auto_inherit ? bits->auto_inherited : 0);
	return result;
}

static BOOL finish_descriptor(uint8_t **descriptor, uint16_t control, const uint8_t *owner, const uint8_t *group,
	acl_buffer *sacl, int sacl_result, acl_buffer *dacl, int dacl_result)
{
	sd_parts parts = { control, owner, group,
		sacl_result == ACL_BUILT ? acl_finish(sacl) : NULL,
		dacl_result == ACL_BUILT ? acl_finish(dacl) : NULL };
	*descriptor = sd_new(&parts);
	acl_free(sacl);
	acl_free(dacl);
	return *descriptor != NULL ? TRUE : fail(ERROR_NOT_ENOUGH_MEMORY);
}

EXPORT BOOL CreatePrivateObjectSecurityEx(const uint8_t *parentDescriptor, const uint8_t *creatorDescriptor, uint8_t **newDescriptor,
	const GUID *objectType, BOOL isContainerObject, uint32_t autoInheritFlags, void *token, const GENERIC_MAPPING *genericMapping)
{
	sd_parts parent, creator;
	(void)token;
	if (newDescriptor == NULL || genericMapping == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	*newDescriptor = NULL;
	if ((parentDescriptor != NULL && !sd_parse_relative(parentDescriptor, &parent))
		|| (creatorDescriptor != NULL && !sd_parse_relative(creatorDescriptor, &creator)))
		return fail(ERROR_INVALID_SECURITY_DESCR);
	const sd_parts *p = parentDescriptor != NULL ? &parent : NULL;
	const sd_parts *c = creatorDescriptor != NULL ? &creator : NULL;

	ace_context context = { c != NULL ? c->owner : NULL, c != NULL ? c->group : NULL, genericMapping };
	if (context.owner == NULL && p != NULL && (autoInheritFlags & SEF_DEFAULT_OWNER_FROM_PARENT))
		context.owner = p->owner;
	if (context.group == NULL && p != NULL && (autoInheritFlags & SEF_DEFAULT_GROUP_FROM_PARENT))
		context.group = p->group;
	if (context.owner == NULL || context.group == NULL)
		return fail(ERROR_NO_TOKEN);

	uint16_t control = 0;
	acl_buffer sacl, dacl;
	if (!acl_init(&sacl) || !acl_init(&dacl)) {
		acl_free(&sacl);
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	}
	int sacl_result = create_acl(&sacl, &control, &SACL_BITS, p, c, isContainerObject, objectType, autoInheritFlags, &context);
	int dacl_result = sacl_result == ACL_FAILED ? ACL_FAILED
		: create_acl(&dacl, &control, &DACL_BITS, p, c, isContainerObject, objectType, autoInheritFlags, &context);
	if (dacl_result == ACL_FAILED) {
		int error = errno;
		acl_free(&sacl);
		acl_free(&dacl);
		return fail(error);
	}
	return finish_descriptor(newDescriptor, control, context.owner, context.group, &sacl, sacl_result, &dacl, dacl_result);
}

/*
 * One ACL of the object after SetPrivateObjectSecurityEx: the modification's ACEs (those of kind
 * which) where the security information names the ACL, and with auto-inheritance the object's
 * inherited ACEs after them unless the modification protects the ACL; the object's own otherwise.
 */
static int set_acl(acl_buffer *acl, uint16_t *control, const struct acl_bits *bits, const sd_parts *object, const sd_parts *modification,
	int from_modification, int which, uint32_t flags, const ace_context *context)
{
	if (!from_modification) {
		if (!(object->control & bits->present))
			return ACL_ABSENT;
		*control |= object->control & (bits->present | bits->protect | bits->auto_inherited);
		if (part_acl(object, bits) == NULL)
			return ACL_NULL;
		return copy_aces(acl, part_acl(object, bits), 0, which) ? ACL_BUILT : ACL_FAILED;
	}

	if (!(modification->control & bits->present))
		return ACL_ABSENT;
	int auto_inherit = (flags & bits->sef_auto_inherit) != 0;
	int protect = (modification->control & bits->protect) != 0;
	*control |= bits->present | (protect ? bits->protect : 0) | (auto_inherit ? bits->auto_inherited : 0);
	if (part_acl(modification, bits) == NULL)
		return ACL_NULL;
	if (!explicit_aces(acl, part_acl(modification, bits), 1, auto_inherit, which, context)
		|| (auto_inherit && !protect && !copy_aces(acl, part_acl(object, bits), 1, which)))
		return ACL_FAILED;
	return ACL_BUILT;
}

EXPORT BOOL SetPrivateObjectSecurityEx(uint32_t securityInformation, const uint8_t *modificationDescriptor, uint8_t **objectsSecurityDescriptor,
	uint32_t autoInheritFlags, const GENERIC_MAPPING *genericMapping, void *token)
{
	sd_parts object, modification;
	(void)token;
	if (objectsSecurityDescriptor == NULL || genericMapping == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	if (!sd_parse_relative(modificationDescriptor, &modification) || !sd_parse(*objectsSecurityDescriptor, &object))
		return fail(ERROR_INVALID_SECURITY_DESCR);

	ace_context context = { object.owner, object.group, genericMapping };
	if (securityInformation & OWNER_SECURITY_INFORMATION) {
		if (modification.owner == NULL)
			return fail(ERROR_INVALID_OWNER);
		context.owner = modification.owner;
	}
	if (securityInformation & GROUP_SECURITY_INFORMATION) {
		if (modification.group == NULL)
			return fail(ERROR_INVALID_PRIMARY_GROUP);
		context.group = modification.group;
	}

	uint16_t control = 0;
	acl_buffer sacl, dacl;
	if (!acl_init(&sacl) || !acl_init(&dacl)) {
		acl_free(&sacl);
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	}
	int dacl_result = set_acl(&dacl, &control, &DACL_BITS, &object, &modification,
		(securityInformation & DACL_SECURITY_INFORMATION) != 0, ACES_ALL, autoInheritFlags, &context);
	// The SACL's mandatory labels follow LABEL_SECURITY_INFORMATION, its other ACEs SACL_SECURITY_INFORMATION.
	int sacl_result = set_acl(&sacl, &control, &SACL_BITS, &object, &modification,
		(securityInformation & SACL_SECURITY_INFORMATION) != 0, ACES_NO_LABELS, autoInheritFlags, &context);
	if (sacl_result != ACL_FAILED) {
		uint16_t label_control = 0;
		int label_result = set_acl(&sacl, &label_control, &SACL_BITS, &object, &modification,
			(securityInformation & LABEL_SECURITY_INFORMATION) != 0, ACES_LABELS, 0, &context);
		if (label_result == ACL_FAILED)
			sacl_result = ACL_FAILED;
		else if (sacl.count > 0) {
			sacl_result = ACL_BUILT;
			control |= SE_SACL_PRESENT;
		}
	}
	if (sacl_result == ACL_FAILED || dacl_result == ACL_FAILED) {
		acl_free(&sacl);
		acl_free(&dacl);
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	}

	uint8_t *descriptor;
	if (!finish_descriptor(&descriptor, control, context.owner, context.group, &sacl, sacl_result, &dacl, dacl_result))
		return FALSE;
	free(*objectsSecurityDescriptor);
	*objectsSecurityDescriptor = descriptor;
	return TRUE;
}

EXPORT BOOL DestroyPrivateObjectSecurity(uint8_t **objectDescriptor)
{
	if (objectDescriptor == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	free(*objectDescriptor);
	*objectDescriptor = NULL;
	return TRUE;
}

EXPORT BOOL IsValidSecurityDescriptor(const uint8_t *securityDescriptor)
{
	sd_parts parts;
	return sd_parse(securityDescriptor, &parts) ? TRUE : fail(ERROR_INVALID_SECURITY_DESCR);
}

EXPORT BOOL GetSecurityDescriptorControl(const uint8_t *securityDescriptor, int32_t *control, int32_t *revision)
{
	if (securityDescriptor == NULL || control == NULL || revision == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	*revision = securityDescriptor[0];
	if (securityDescriptor[0] != 1)
		return fail(ERROR_UNKNOWN_REVISION);
	*control = read16(securityDescriptor + 2);
	return TRUE;
}

EXPORT uint32_t GetSecurityDescriptorLength(const uint8_t *securityDescriptor)
{
	sd_parts parts;
	return sd_parse(securityDescriptor, &parts) ? (uint32_t)sd_length(&parts) : 0;
}

EXPORT BOOL MakeSelfRelativeSD(const uint8_t *absoluteDescriptor, uint8_t *selfRelativeDescriptor, uint32_t *bufferLength)
{
	sd_parts parts;
	if (bufferLength == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	if (!sd_parse(absoluteDescriptor, &parts))
		return fail(ERROR_INVALID_SECURITY_DESCR);
	if (parts.control & SE_SELF_RELATIVE)
		return fail(ERROR_BAD_DESCRIPTOR_FORMAT);
	uint32_t length = (uint32_t)sd_length(&parts);
	if (selfRelativeDescriptor == NULL || *bufferLength < length) {
		*bufferLength = length;
		return fail(ERROR_INSUFFICIENT_BUFFER);
	}
	sd_write(selfRelativeDescriptor, &parts);
	return TRUE;
}

/* The privileges that CalleFen.Platform.Security.Priviledges names, with their Windows LUIDs. */
static const struct { const char *name; int64_t luid; } privileges[] = {
	{ "SeCreateTokenPrivilege", 2 }, { "SeAssignPrimaryTokenPrivilege", 3 }, { "SeLockMemoryPrivilege", 4 },
	{ "SeIncreaseQuotaPrivilege", 5 }, { "SeUnsolicitedInputPrivilege", 6 }, { "SeMachineAccountPrivilege", 6 },
	{ "SeTcbPrivilege", 7 }, { "SeSecurityPrivilege", 8 }, { "SeTakeOwnershipPrivilege", 9 }, { "SeLoadDriverPrivilege", 10 },
	{ "SeSystemProfilePrivilege", 11 }, { "SeSystemtimePrivilege", 12 }, { "SeProfileSingleProcessPrivilege", 13 },
	{ "SeIncreaseBasePriorityPrivilege", 14 }, { "SeCreatePagefilePrivilege", 15 }, { "SeCreatePermanentPrivilege", 16 },
	{ "SeBackupPrivilege", 17 }, { "SeRestorePrivilege", 18 }, { "SeShutdownPrivilege", 19 }, { "SeDebugPrivilege", 20 },
	{ "SeAuditPrivilege", 21 }, { "SeSystemEnvironmentPrivilege", 22 }, { "SeChangeNotifyPrivilege", 23 },
	{ "SeRemoteShutdownPrivilege", 24 }, { "SeUndockPrivilege", 25 }, { "SeSyncAgentPrivilege", 26 },
	{ "SeEnableDelegationPrivilege", 27 }, { "SeManageVolumePrivilege", 28 }, { "SeImpersonatePrivilege", 29 },
	{ "SeCreateGlobalPrivilege", 30 }, { "SeTrustedCredManAccessPrivilege", 31 }, { "SeRelabelPrivilege", 32 },
	{ "SeIncreaseWorkingSetPrivilege", 33 }, { "SeTimeZonePrivilege", 34 }, { "SeCreateSymbolicLinkPrivilege", 35 },
};

static int name_equals(const uint16_t *wide, const char *name)
{
	for (; *wide != 0 && *name != 0; wide++, name++) {
		uint16_t a = *wide >= 'A' && *wide <= 'Z' ? *wide + 32 : *wide;
		char b = *name >= 'A' && *name <= 'Z' ? *name + 32 : *name;
		if (a != (uint16_t)b)
			return 0;
	}
	return *wide == 0 && *name == 0;
}

EXPORT BOOL LookupPrivilegeValueW(const uint16_t *systemName, const uint16_t *name, int64_t *luid)
{
	if (name == NULL || luid == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	// only this machine
	if (systemName != NULL && systemName[0] != 0)
		return fail(ERROR_RPC_SERVER_UNAVAILABLE);
	for (size_t i = 0; i < sizeof(privileges) / sizeof(privileges[0]); i++)
		if (name_equals(name, privileges[i].name)) {
			*luid = privileges[i].luid;
			return TRUE;
		}
	return fail(ERROR_NO_SUCH_PRIVILEGE);
}

/* No handle is a token here. */
EXPORT BOOL AdjustTokenPrivileges(void *tokenHandle, BOOL disableAllPrivileges, const void *newState, uint32_t bufferLength, void *previousState, uint32_t *returnLength)
{
	(void)tokenHandle; (void)disableAllPrivileges; (void)newState; (void)bufferLength; (void)previousState; (void)returnLength;
	return fail(ERROR_INVALID_HANDLE);
}

/* No LSA policy is ever opened here, so no handle is one. */
EXPORT uint32_t LsaClose(void *policyHandle)
{
	(void)policyHandle;
	return STATUS_INVALID_HANDLE;
}
