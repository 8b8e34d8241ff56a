/*
 * Stand-in for the native atihzip library (secure exchange files), which no registry serves.
 * It packs files into a SEC file of its own simple format: the marker "ATIHSEC1", then for each
 * file its name length (4 bytes), name, size (8 bytes) and bytes, then a checksum (FNV-1a, 4 bytes)
 * of everything after the marker. It holds no key of its own: the key must only be non-empty.
 * Return codes as EchSec maps them: 0 done, 1 empty key, 3 temp folder unusable, 4 file unreadable,
 * 7 SEC file unwritable (create) or not a valid SEC file (extract), 8 file unwritable in folder.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define MARKER "ATIHSEC1"

static uint32_t fnv(uint32_t h, const unsigned char *p, size_t n)
{
	while (n--)
		h = (h ^ *p++) * 16777619u;
	return h;
}

static unsigned char *read_all(const char *path, size_t *size)
{
	FILE *f = fopen(path, "rb");
	unsigned char *data = NULL;
	long n;
	if (!f)
		return NULL;
	if (fseek(f, 0, SEEK_END) == 0 && (n = ftell(f)) >= 0 && fseek(f, 0, SEEK_SET) == 0) {
		data = malloc(n + 1);
		if (data && fread(data, 1, n, f) != (size_t)n) {
			free(data);
			data = NULL;
		}
		*size = n;
	}
	fclose(f);
	return data;
}

static int write_all(const char *path, const unsigned char *data, size_t n)
{
	FILE *f = fopen(path, "wb");
	int ok = f && fwrite(data, 1, n, f) == n;
	if (f && fclose(f) != 0)
		ok = 0;
	return ok;
}

/* Writes n bytes to the SEC file and adds them to the checksum. */
static int put(FILE *f, uint32_t *h, const void *p, size_t n)
{
	*h = fnv(*h, p, n);
	return fwrite(p, 1, n, f) == n;
}

int creer_ficsec(const char *key, const char *secFile, const char *filesToZip)
{
	char *list, *path;
	uint32_t h = 2166136261u;
	int rc = 0;
	FILE *out;
	if (!key || !*key)
		return 1;
	out = fopen(secFile, "wb");
	if (!out || fwrite(MARKER, 1, 8, out) != 8)
		rc = 7;
	list = strdup(filesToZip);
	for (path = strtok(list, ";"); rc == 0 && path; path = strtok(NULL, ";")) {
		size_t size;
		unsigned char *data = read_all(path, &size);
		const char *name = strrchr(path, '/') ? strrchr(path, '/') + 1 : path;
		uint32_t len = strlen(name);
		uint64_t size64 = size;
		if (!data)
			rc = 4;
		else if (!put(out, &h, &len, 4) || !put(out, &h, name, len) || !put(out, &h, &size64, 8) || !put(out, &h, data, size))
			rc = 7;
		free(data);
	}
	free(list);
	if (rc == 0 && fwrite(&h, 1, 4, out) != 4)
		rc = 7;
	if (out && fclose(out) != 0 && rc == 0)
		rc = 7;
	if (rc != 0)
		remove(secFile);
	return rc;
}

/* Unpacks secFile into folder; with tempDir, each file goes there first and is then moved. */
static int unpack(const char *key, const char *secFile, const char *folder, const char *tempDir)
{
	size_t size, pos = 8, end;
	uint32_t sum;
	unsigned char *data;
	int rc = 0;
	if (!key || !*key)
		return 1;
	data = read_all(secFile, &size);
	if (!data)
		return 4;
	end = size - 4;
	if (size < 12 || memcmp(data, MARKER, 8) != 0 || (memcpy(&sum, data + end, 4), sum != fnv(2166136261u, data + 8, end - 8)))
		rc = 7;
	mkdir(folder, 0777);
	if (rc == 0 && tempDir) {
		struct stat st;
		mkdir(tempDir, 0777);
		if (stat(tempDir, &st) != 0 || !S_ISDIR(st.st_mode))
			rc = 3;
	}
	while (rc == 0 && pos < end) {
		uint32_t len;
		uint64_t n;
		char *target, *temp;
		if (end - pos < 4 || (memcpy(&len, data + pos, 4), end - pos - 4 < (size_t)len + 8)) {
			rc = 7;
			break;
		}
		memcpy(&n, data + pos + 4 + len, 8);
		if (n > end - pos - 12 - len) {
			rc = 7;
			break;
		}
		target = malloc(strlen(folder) + len + 2);
		sprintf(target, "%s/%.*s", folder, (int)len, (char *)data + pos + 4);
		if (tempDir) {
			temp = malloc(strlen(tempDir) + len + 2);
			sprintf(temp, "%s/%.*s", tempDir, (int)len, (char *)data + pos + 4);
			if (!write_all(temp, data + pos + 12 + len, n))
				rc = 3;
			else if (rename(temp, target) != 0)
				rc = 8;
			free(temp);
		} else if (!write_all(target, data + pos + 12 + len, n))
			rc = 8;
		free(target);
		pos += 12 + len + n;
	}
	free(data);
	return rc;
}

int extract_ficsec(const char *key, const char *secFile, const char *folder)
{
	return unpack(key, secFile, folder, NULL);
}

int extract_ficsec_tmp(const char *key, const char *secFile, const char *folder, const char *tempDir)
{
	return unpack(key, secFile, folder, tempDir);
}
