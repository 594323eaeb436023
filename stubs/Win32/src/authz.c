/*
 * Stand-in for the authz.dll functions that part 002 calls: resource managers, client contexts
 * made from a SID (with added group SIDs and their groups read back) and AuthzAccessCheck over the
 * DACL of a self-relative security descriptor.
 *
 * The stand-in has no account database and no access tokens: a context is made from a SID only
 * with AUTHZ_SKIP_TOKEN_GROUPS (the SID alone; without it the groups can't be resolved,
 * ERROR_NONE_MAPPED), never from a token (ERROR_INVALID_HANDLE). Contexts hold no privileges.
 * Mandatory labels are not evaluated here (part 002 checks them itself).
 */
#include <stdlib.h>
#include <string.h>

#include "win32.h"

#define AUTHZ_SKIP_TOKEN_GROUPS 0x2
#define AuthzContextInfoGroupsSids 2

#define SE_GROUP_ENABLED 0x00000004
#define SE_GROUP_USE_FOR_DENY_ONLY 0x00000010

#define ERROR_INTERNAL_ERROR 1359

typedef BOOL (*access_check_callback)(void *clientContext, const uint8_t *ace, void *args, BOOL *aceApplicable);

typedef struct {
	access_check_callback callback;
} resource_manager;

typedef struct {
	resource_manager *manager;
	uint8_t *user;
	int count;
	SID_AND_ATTRIBUTES *groups;
} client_context;

/* AUTHZ_ACCESS_REQUEST, OBJECT_TYPE_LIST and AUTHZ_ACCESS_REPLY */
typedef struct {
	uint32_t DesiredAccess;
	const uint8_t *PrincipalSelfSid;
	const struct object_type_list *ObjectTypeList;
	uint32_t ObjectTypeListLength;
	void *OptionalArguments;
} access_request;

struct object_type_list {
	uint16_t Level;
	uint16_t Sbz;
	const GUID *ObjectType;
};

typedef struct {
	uint32_t ResultListLength;
	uint32_t *GrantedAccessMask;
	uint32_t *SaclEvaluationResults;
	uint32_t *Error;
} access_reply;

static uint8_t *sid_copy(const uint8_t *sid)
{
	uint8_t *copy = malloc(sid_length(sid));
	if (copy != NULL)
		memcpy(copy, sid, sid_length(sid));
	return copy;
}

static void context_free(client_context *context)
{
	if (context == NULL)
		return;
	for (int i = 0; i < context->count; i++)
		free((void *)context->groups[i].Sid);
	free(context->groups);
	free(context->user);
	free(context);
}

EXPORT BOOL AuthzInitializeResourceManager(uint32_t flags, access_check_callback accessCheck, void *computeDynamicGroups,
	void *freeDynamicGroups, const uint16_t *name, resource_manager **resourceManager)
{
	(void)flags; (void)computeDynamicGroups; (void)freeDynamicGroups; (void)name;
	if (resourceManager == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	*resourceManager = calloc(1, sizeof(resource_manager));
	if (*resourceManager == NULL)
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	(*resourceManager)->callback = accessCheck;
	return TRUE;
}

EXPORT BOOL AuthzFreeResourceManager(resource_manager *resourceManager)
{
	if (resourceManager == NULL)
		return fail(ERROR_INVALID_HANDLE);
	free(resourceManager);
	return TRUE;
}

EXPORT BOOL AuthzInitializeContextFromSid(uint32_t flags, const uint8_t *userSid, resource_manager *resourceManager,
	void *expirationTime, int64_t identifier, void *dynamicGroupArgs, client_context **clientContext)
{
	(void)expirationTime; (void)identifier; (void)dynamicGroupArgs;
	if (clientContext == NULL || resourceManager == NULL)
		return fail(ERROR_INVALID_HANDLE);
	*clientContext = NULL;
	if (!sid_valid(userSid))
		return fail(ERROR_INVALID_SID);
	if (!(flags & AUTHZ_SKIP_TOKEN_GROUPS))
		return fail(ERROR_NONE_MAPPED);

	client_context *context = calloc(1, sizeof(client_context));
	if (context == NULL || (context->user = sid_copy(userSid)) == NULL) {
		free(context);
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	}
	context->manager = resourceManager;
	*clientContext = context;
	return TRUE;
}

EXPORT BOOL AuthzInitializeContextFromToken(uint32_t flags, void *tokenHandle, resource_manager *resourceManager,
	void *expirationTime, int64_t identifier, void *dynamicGroupArgs, client_context **clientContext)
{
	(void)flags; (void)tokenHandle; (void)resourceManager; (void)expirationTime; (void)identifier; (void)dynamicGroupArgs;
	if (clientContext != NULL)
		*clientContext = NULL;
	return fail(ERROR_INVALID_HANDLE);
}

/* A copy of the context with the SIDs added; a SID it already holds takes the new attributes. */
EXPORT BOOL AuthzAddSidsToContext(client_context *clientContext, const SID_AND_ATTRIBUTES *sids, uint32_t sidCount,
	const SID_AND_ATTRIBUTES *restrictedSids, uint32_t restrictedSidCount, client_context **newClientContext)
{
	(void)restrictedSids;
	if (clientContext == NULL || newClientContext == NULL)
		return fail(ERROR_INVALID_HANDLE);
	*newClientContext = NULL;
	if (restrictedSidCount != 0)
		return fail(ERROR_NOT_SUPPORTED);
	for (uint32_t i = 0; i < sidCount; i++)
		if (!sid_valid(sids[i].Sid))
			return fail(ERROR_INVALID_SID);

	client_context *context = calloc(1, sizeof(client_context));
	if (context == NULL)
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	context->manager = clientContext->manager;
	context->user = sid_copy(clientContext->user);
	context->groups = calloc((size_t)clientContext->count + sidCount + 1, sizeof(SID_AND_ATTRIBUTES));
	int ok = context->user != NULL && context->groups != NULL;
	for (int i = 0; ok && i < clientContext->count; i++) {
		context->groups[i].Attributes = clientContext->groups[i].Attributes;
		ok = (context->groups[context->count++].Sid = sid_copy(clientContext->groups[i].Sid)) != NULL;
	}
	for (uint32_t i = 0; ok && i < sidCount; i++) {
		int j = 0;
		while (j < context->count && !sid_equal(context->groups[j].Sid, sids[i].Sid))
			j++;
		if (j == context->count)
			ok = (context->groups[context->count++].Sid = sid_copy(sids[i].Sid)) != NULL;
		context->groups[j].Attributes = sids[i].Attributes;
	}
	if (!ok) {
		context_free(context);
		return fail(ERROR_NOT_ENOUGH_MEMORY);
	}
	*newClientContext = context;
	return TRUE;
}

/* AuthzContextInfoGroupsSids: a TOKEN_GROUPS with the SIDs after the array. */
EXPORT BOOL AuthzGetInformationFromContext(client_context *clientContext, int32_t infoClass, uint32_t bufferSize,
	uint32_t *sizeRequired, uint8_t *buffer)
{
	if (clientContext == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (infoClass != AuthzContextInfoGroupsSids || sizeRequired == NULL)
		return fail(ERROR_INVALID_PARAMETER);

	size_t header = offsetof(struct { uint32_t count; SID_AND_ATTRIBUTES groups[1]; }, groups);
	size_t size = header + (size_t)clientContext->count * sizeof(SID_AND_ATTRIBUTES);
	for (int i = 0; i < clientContext->count; i++)
		size += sid_length(clientContext->groups[i].Sid);
	*sizeRequired = (uint32_t)size;
	if (buffer == NULL || bufferSize < size)
		return fail(ERROR_INSUFFICIENT_BUFFER);

	SID_AND_ATTRIBUTES *groups = (SID_AND_ATTRIBUTES *)(buffer + header);
	uint8_t *sids = buffer + header + (size_t)clientContext->count * sizeof(SID_AND_ATTRIBUTES);
	write32(buffer, (uint32_t)clientContext->count);
	for (int i = 0; i < clientContext->count; i++) {
		memcpy(sids, clientContext->groups[i].Sid, sid_length(clientContext->groups[i].Sid));
		groups[i].Sid = sids;
		groups[i].Attributes = clientContext->groups[i].Attributes;
		sids += sid_length(clientContext->groups[i].Sid);
	}
	return TRUE;
}

EXPORT BOOL AuthzFreeContext(client_context *clientContext)
{
	if (clientContext == NULL)
		return fail(ERROR_INVALID_HANDLE);
	context_free(clientContext);
	return TRUE;
}

/* The user matches every ACE; an enabled group matches allow and deny ACEs, a deny-only group deny ACEs. */
static int context_has_sid(const client_context *context, const uint8_t *sid, int deny)
{
	if (sid_equal(context->user, sid))
		return 1;
	for (int i = 0; i < context->count; i++)
		if (sid_equal(context->groups[i].Sid, sid)) {
			uint32_t attributes = context->groups[i].Attributes;
			return deny ? (attributes & (SE_GROUP_ENABLED | SE_GROUP_USE_FOR_DENY_ONLY)) != 0
				: (attributes & SE_GROUP_ENABLED) && !(attributes & SE_GROUP_USE_FOR_DENY_ONLY);
		}
	return 0;
}

static int object_type_listed(const access_request *request, const uint8_t *type)
{
	for (uint32_t i = 0; i < request->ObjectTypeListLength; i++)
		if (request->ObjectTypeList[i].ObjectType != NULL && memcmp(request->ObjectTypeList[i].ObjectType, type, 16) == 0)
			return 1;
	return 0;
}

/*
 * Walks the DACL in order: each right goes to the first ACE that names it, granted by an allow
 * ACE, denied by a deny ACE. The owner holds READ_CONTROL and WRITE_DAC unless an OWNER RIGHTS
 * (S-1-3-4) ACE says otherwise. Returns 0 when a callback fails.
 */
static int granted_rights(const client_context *context, const access_request *request, const sd_parts *descriptor, uint32_t *granted)
{
	const uint8_t *dacl = descriptor->dacl;
	uint32_t allowed = 0, denied = 0;
	if (dacl == NULL) {
		// no DACL or a NULL DACL: every right
		*granted = 0x001FFFFFu | (request->DesiredAccess & ~MAXIMUM_ALLOWED);
		return 1;
	}

	int is_owner = descriptor->owner != NULL && context_has_sid(context, descriptor->owner, 0);
	int owner_rights = 0;
	const uint8_t *ace = acl_first(dacl);
	for (int i = 0; i < acl_count(dacl); i++, ace = ace_next(ace))
		owner_rights |= !(ace[1] & INHERIT_ONLY_ACE) && ace_sid(ace) != NULL && sid_is_well_known(ace_sid(ace), 3, 4);
	if (is_owner && !owner_rights)
		allowed = READ_CONTROL | WRITE_DAC;

	ace = acl_first(dacl);
	for (int i = 0; i < acl_count(dacl); i++, ace = ace_next(ace)) {
		int deny, callback = 0;
		switch (ace[0]) {
		case ACCESS_ALLOWED_CALLBACK_ACE_TYPE: case ACCESS_ALLOWED_CALLBACK_OBJECT_ACE_TYPE:
			callback = 1;
			/* fall through */
		case ACCESS_ALLOWED_ACE_TYPE: case ACCESS_ALLOWED_OBJECT_ACE_TYPE:
			deny = 0;
			break;
		case ACCESS_DENIED_CALLBACK_ACE_TYPE: case ACCESS_DENIED_CALLBACK_OBJECT_ACE_TYPE:
			callback = 1;
			/* fall through */
		case ACCESS_DENIED_ACE_TYPE: case ACCESS_DENIED_OBJECT_ACE_TYPE:
			deny = 1;
			break;
		default:
			continue;
		}
		if (ace[1] & INHERIT_ONLY_ACE)
			continue;
		const uint8_t *sid = ace_sid(ace);
		int matches = context_has_sid(context, sid, deny) || (is_owner && sid_is_well_known(sid, 3, 4));
		const uint8_t *type = ace_object_type(ace);
		if (!matches || (type != NULL && !object_type_listed(request, type)))
			continue;
		if (callback) {
			BOOL applicable = FALSE;
			if (context->manager->callback == NULL)
				continue;
			if (!context->manager->callback((void *)context, ace, request->OptionalArguments, &applicable))
				return 0;
			if (!applicable)
				continue;
		}
		if (deny)
			denied |= read32(ace + 4) & ~allowed;
		else
			allowed |= read32(ace + 4) & ~denied;
	}
	*granted = allowed;
	return 1;
}

EXPORT BOOL AuthzAccessCheck(uint32_t flags, client_context *clientContext, const access_request *request, void *auditEvent,
	const uint8_t *securityDescriptor, const void *optionalSecurityDescriptors, uint32_t optionalSecurityDescriptorCount,
	access_reply *reply, void *accessCheckResults)
{
	(void)flags; (void)auditEvent; (void)optionalSecurityDescriptors;
	sd_parts descriptor;
	if (clientContext == NULL)
		return fail(ERROR_INVALID_HANDLE);
	if (request == NULL || reply == NULL || reply->ResultListLength == 0
		|| reply->GrantedAccessMask == NULL || reply->Error == NULL)
		return fail(ERROR_INVALID_PARAMETER);
	if (optionalSecurityDescriptorCount != 0 || accessCheckResults != NULL)
		return fail(ERROR_NOT_SUPPORTED);
	if (!sd_parse_relative(securityDescriptor, &descriptor))
		return fail(ERROR_INVALID_SECURITY_DESCR);

	uint32_t desired = request->DesiredAccess & ~MAXIMUM_ALLOWED;
	int maximum = (request->DesiredAccess & MAXIMUM_ALLOWED) != 0;
	uint32_t granted = 0, error;
	if (desired & ACCESS_SYSTEM_SECURITY)
		error = ERROR_PRIVILEGE_NOT_HELD;
	else if (!granted_rights(clientContext, request, &descriptor, &granted))
		return fail(ERROR_INTERNAL_ERROR);
	else if ((desired & ~granted) != 0 || (desired == 0 && !(maximum && granted != 0)))
		error = ERROR_ACCESS_DENIED;
	else
		error = 0;
	granted = error != 0 ? 0 : maximum ? granted : desired;

	for (uint32_t i = 0; i < reply->ResultListLength; i++) {
		reply->GrantedAccessMask[i] = granted;
		if (reply->SaclEvaluationResults != NULL)
			reply->SaclEvaluationResults[i] = 0;
		reply->Error[i] = error;
	}
	return TRUE;
}
