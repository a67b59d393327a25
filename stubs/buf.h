/*
 * buf.h - the growing string the native stand-ins (ExtractInfo.c, HtmlParser.c) build their
 * results in: always 0-terminated, grown with realloc; the caller frees s.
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
#endif
