/*
 * buf.h - the growing string the native stand-ins (ExtractInfo.c, HtmlParser.c) build their
 * results in: always 0-terminated, grown with realloc; the caller frees s. Also the UTF-8 and
 * HTML entity writers both use.
 */
#ifndef STUB_BUF_H
#define STUB_BUF_H
#include <stdlib.h>
#include <string.h>

typedef struct { char *s; size_t len, cap; } Buf;

static void buf_add(Buf *b, const char *p, size_t n)
{
	if (b->len + n + 1 > b->cap) {
		b->cap = (b->len + n + 1) * 2;
		b->s = realloc(b->s, b->cap);
	}
	memcpy(b->s + b->len, p, n);
	b->len += n;
	b->s[b->len] = 0;
}

static void buf_str(Buf *b, const char *p) { buf_add(b, p, strlen(p)); }

static void put_utf8(Buf *b, unsigned long c)
{
	char u[4];
	int n = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
	if (n == 1) u[0] = c;
	else {
		for (int i = n - 1; i > 0; i--) { u[i] = 0x80 | (c & 0x3F); c >>= 6; }
		u[0] = (0xF00 >> n) | c;
	}
	buf_add(b, u, n);
}

/* decodes the entity at p (p[0] == '&') into b; returns the characters read */
static size_t put_entity(Buf *b, const char *p, const char *end)
{
	static const struct { const char *name; unsigned long c; } names[] = {
		{"amp", '&'}, {"lt", '<'}, {"gt", '>'}, {"quot", '"'}, {"apos", '\''}, {"nbsp", ' '},
		{"copy", 0xA9}, {"middot", 0xB7}, {"hellip", 0x2026}, {"mdash", 0x2014}, {"ldquo", 0x201C},
		{"rdquo", 0x201D}
	};
	const char *semi = memchr(p, ';', (end - p) < 12 ? (size_t)(end - p) : 12);
	if (semi) {
		if (p[1] == '#') {
			unsigned long c = (p[2] == 'x' || p[2] == 'X') ? strtoul(p + 3, NULL, 16) : strtoul(p + 2, NULL, 10);
			if (c > 0) { put_utf8(b, c); return semi - p + 1; }
		}
		for (size_t i = 0; i < sizeof names / sizeof names[0]; i++)
			if ((size_t)(semi - p - 1) == strlen(names[i].name) && strncmp(p + 1, names[i].name, semi - p - 1) == 0) {
				put_utf8(b, names[i].c);
				return semi - p + 1;
			}
	}
	buf_add(b, "&", 1);
	return 1;
}
#endif
