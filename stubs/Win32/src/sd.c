/*
 * Stand-in for the Windows security-descriptor layout (winnt.h) as advapi32.dll and authz.dll read
 * and write it: SIDs, ACLs and ACEs, and descriptors in self-relative and absolute form.
 */
#include <stdlib.h>
#include <string.h>

#include "win32.h"

size_t sid_length(const uint8_t *sid)
{
	return 8 + 4 * (size_t)sid[1];
}

int sid_valid(const uint8_t *sid)
{
	return sid != NULL && sid[0] == 1 && sid[1] <= 15;
}

int sid_equal(const uint8_t *a, const uint8_t *b)
{
	return a != NULL && b != NULL && a[1] == b[1] && memcmp(a, b, sid_length(a)) == 0;
}

/* S-1-authority-rid with one sub-authority */
int sid_is_well_known(const uint8_t *sid, uint8_t authority, uint32_t rid)
{
	static const uint8_t zeros[5];
	return sid != NULL && sid[1] == 1 && memcmp(sid + 2, zeros, 5) == 0 && sid[7] == authority && read32(sid + 8) == rid;
}

int ace_is_object(const uint8_t *ace)
{
	switch (ace[0]) {
	case 5: case 6: case 7: case 8: case 11: case 12: case 15: case 16:
		return 1;
	default:
		return 0;
	}
}

/* The SID of an ACE, or NULL for a type whose layout has no SID at a known place. */
const uint8_t *ace_sid(const uint8_t *ace)
{
	if (ace_is_object(ace)) {
		uint32_t flags = read32(ace + 8);
		return ace + 12 + ((flags & ACE_OBJECT_TYPE_PRESENT) ? 16 : 0) + ((flags & ACE_INHERITED_OBJECT_TYPE_PRESENT) ? 16 : 0);
	}
	if (ace[0] == 4 || ace[0] > 19)
		return NULL;
	return ace + 8;
}

const uint8_t *ace_object_type(const uint8_t *ace)
{
	if (!ace_is_object(ace) || !(read32(ace + 8) & ACE_OBJECT_TYPE_PRESENT))
		return NULL;
	return ace + 12;
}

const uint8_t *ace_inherited_object_type(const uint8_t *ace)
{
	if (!ace_is_object(ace))
		return NULL;
	uint32_t flags = read32(ace + 8);
	if (!(flags & ACE_INHERITED_OBJECT_TYPE_PRESENT))
		return NULL;
	return ace + 12 + ((flags & ACE_OBJECT_TYPE_PRESENT) ? 16 : 0);
}

int acl_count(const uint8_t *acl)
{
	return read16(acl + 4);
}

const uint8_t *acl_first(const uint8_t *acl)
{
	return acl + 8;
}

int acl_valid(const uint8_t *acl)
{
	if (acl[0] < 2 || acl[0] > 4)
		return 0;
	size_t size = read16(acl + 2), used = 8;
	if (size < 8)
		return 0;
	const uint8_t *ace = acl_first(acl);
	for (int i = 0; i < acl_count(acl); i++, ace = ace_next(ace)) {
		size_t ace_size = read16(ace + 2);
		if (ace_size < 8 || ace_size % 4 != 0 || used + ace_size > size)
			return 0;
		const uint8_t *sid = ace_sid(ace);
		if (sid != NULL && (!sid_valid(sid) || (size_t)(sid - ace) + sid_length(sid) > ace_size))
			return 0;
		used += ace_size;
	}
	return 1;
}

static int parts_valid(const sd_parts *parts)
{
	return (parts->owner == NULL || sid_valid(parts->owner))
		&& (parts->group == NULL || sid_valid(parts->group))
		&& (parts->sacl == NULL || acl_valid(parts->sacl))
		&& (parts->dacl == NULL || acl_valid(parts->dacl));
}

/* A descriptor passed as a byte array is self-relative whether or not its control says so. */
int sd_parse_relative(const uint8_t *sd, sd_parts *parts)
{
	if (sd == NULL || sd[0] != 1)
		return 0;
	parts->control = read16(sd + 2);
	uint32_t owner = read32(sd + 4), group = read32(sd + 8), sacl = read32(sd + 12), dacl = read32(sd + 16);
	parts->owner = owner ? sd + owner : NULL;
	parts->group = group ? sd + group : NULL;
	parts->sacl = (parts->control & SE_SACL_PRESENT) && sacl ? sd + sacl : NULL;
	parts->dacl = (parts->control & SE_DACL_PRESENT) && dacl ? sd + dacl : NULL;
	return parts_valid(parts);
}

int sd_parse(const uint8_t *sd, sd_parts *parts)
{
	if (sd == NULL || sd[0] != 1)
		return 0;
	if (read16(sd + 2) & SE_SELF_RELATIVE)
		return sd_parse_relative(sd, parts);

	const SECURITY_DESCRIPTOR *absolute = (const SECURITY_DESCRIPTOR *)sd;
	parts->control = absolute->Control;
	parts->owner = absolute->Owner;
	parts->group = absolute->Group;
	parts->sacl = (parts->control & SE_SACL_PRESENT) ? absolute->Sacl : NULL;
	parts->dacl = (parts->control & SE_DACL_PRESENT) ? absolute->Dacl : NULL;
	return parts_valid(parts);
}

size_t sd_length(const sd_parts *parts)
{
	return 20
		+ (parts->owner ? sid_length(parts->owner) : 0)
		+ (parts->group ? sid_length(parts->group) : 0)
		+ (parts->sacl ? read16(parts->sacl + 2) : 0)
		+ (parts->dacl ? read16(parts->dacl + 2) : 0);
}

/* Writes the self-relative form: header, SACL, DACL, owner, group. */
void sd_write(uint8_t *out, const sd_parts *parts)
{
	size_t offset = 20;
	memset(out, 0, 20);
	out[0] = 1;
	write16(out + 2, parts->control | SE_SELF_RELATIVE);
	if (parts->sacl) {
		write32(out + 12, (uint32_t)offset);
		memcpy(out + offset, parts->sacl, read16(parts->sacl + 2));
		offset += read16(parts->sacl + 2);
	}
	if (parts->dacl) {
		write32(out + 16, (uint32_t)offset);
		memcpy(out + offset, parts->dacl, read16(parts->dacl + 2));
		offset += read16(parts->dacl + 2);
	}
	if (parts->owner) {
		write32(out + 4, (uint32_t)offset);
		memcpy(out + offset, parts->owner, sid_length(parts->owner));
		offset += sid_length(parts->owner);
	}
	if (parts->group) {
		write32(out + 8, (uint32_t)offset);
		memcpy(out + offset, parts->group, sid_length(parts->group));
	}
}

uint8_t *sd_new(const sd_parts *parts)
{
	uint8_t *sd = malloc(sd_length(parts));
	if (sd != NULL)
		sd_write(sd, parts);
	return sd;
}

int acl_init(acl_buffer *acl)
{
	memset(acl, 0, sizeof(*acl));
	acl->capacity = 256;
	acl->data = calloc(1, acl->capacity);
	acl->length = 8;
	return acl->data != NULL;
}

/* Appends a copy of ace with new flags, mask and SID (sid NULL keeps the ACE's own). */
int acl_append(acl_buffer *acl, const uint8_t *ace, uint8_t flags, uint32_t mask, const uint8_t *sid)
{
	size_t size = read16(ace + 2);
	const uint8_t *old_sid = ace_sid(ace);
	size_t prefix = old_sid ? (size_t)(old_sid - ace) : size;
	size_t suffix = old_sid ? size - prefix - sid_length(old_sid) : 0;
	if (old_sid == NULL || sid == NULL)
		sid = old_sid;
	size_t new_size = prefix + (sid ? sid_length(sid) : 0) + suffix;
	if (acl->length + new_size > 0xFFFF)
		return 0;
	if (acl->length + new_size > acl->capacity) {
		size_t capacity = (acl->length + new_size) * 2;
		uint8_t *data = realloc(acl->data, capacity);
		if (data == NULL)
			return 0;
		acl->data = data;
		acl->capacity = capacity;
	}

	uint8_t *out = acl->data + acl->length;
	memcpy(out, ace, prefix);
	if (sid) {
		memcpy(out + prefix, sid, sid_length(sid));
		memcpy(out + prefix + sid_length(sid), old_sid + sid_length(old_sid), suffix);
	}
	out[1] = flags;
	write16(out + 2, (uint16_t)new_size);
	if (old_sid)
		write32(out + 4, mask);

	acl->length += new_size;
	acl->count++;
	acl->object_aces |= ace_is_object(ace);
	return 1;
}

/* Writes the ACL header: revision 4 (ACL_REVISION_DS) when it holds object ACEs, else 2. */
const uint8_t *acl_finish(acl_buffer *acl)
{
	acl->data[0] = acl->object_aces ? 4 : 2;
	acl->data[1] = 0;
	write16(acl->data + 2, (uint16_t)acl->length);
	write16(acl->data + 4, (uint16_t)acl->count);
	write16(acl->data + 6, 0);
	return acl->data;
}

void acl_free(acl_buffer *acl)
{
	free(acl->data);
	acl->data = NULL;
}
