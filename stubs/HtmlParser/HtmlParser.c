/*
 * HtmlParser.c - stand-in for the native HtmlParser.dll that 008 (SYRAVIO.VALBETOR.SDManager,
 * KeysAbstract.cs) calls through DllImport: keywords and abstract of a text or HTML page.
 * Built with gcc into libHtmlParser.so; Mono maps "HtmlParser.dll" to that name. UTF-8 strings.
 *
 *   void *InitParser(const char *DictDir)      handle (no dictionary is needed; DictDir is not read)
 *   void  UnInitParser(void *Parser)
 *   char *ParserFile(void *Parser, const char *Content, int bTxtFile, int ContentTag,
 *                    int MutWordNum, int KeywordSum, double AbsRadio, int AbsMaxSize, int AbsMinSize)
 *
 * Content is plain text when bTxtFile is true, else HTML (script, style and tags removed,
 * entities decoded, title taken from <title>). Words: runs of ASCII letters/digits (lower-cased,
 * 2 letters or more, common English words left out) and, for CJK runs without spaces, every
 * MutWordNum characters long piece (character bigrams for 2; pieces holding a function character
 * such as 的 or 了 are left out). Keywords are the KeywordSum most frequent words.
 *
 * The result is five sections, each ending in "\n\n" (KeysAbstract splits on it):
 *   keywords  "word:count" lines joined by '\n'       (ContentTag bit 1)
 *   title     title of the HTML page                   (bit 2)
 *   content   text of the page, one line per block     (bit 16)
 *   pubdate   first date in the text as yyyy-mm-dd     (bit 16)
 *   abstract  best-scoring sentences in text order     (bit 8)
 * A section whose bit is not set in ContentTag is empty. The abstract is about AbsRadio times the
 * text length, kept between AbsMinSize and AbsMaxSize characters (AbsRadio 0: AbsMaxSize).
 * A text without any word gives "", a NULL content or parser NULL. The string is malloc'd; the
 * marshaller frees it.
 */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#include "../buf.h"

/* ---- UTF-8 ---- */
static unsigned long next_cp(const char **pp)
{
	const unsigned char *p = (const unsigned char *)*pp;
	unsigned long c = *p;
	int n = c < 0x80 ? 1 : c < 0xE0 ? 2 : c < 0xF0 ? 3 : 4;
	if (n > 1) c &= 0x3F >> (n - 1);
	for (int i = 1; i < n; i++) {
		if ((p[i] & 0xC0) != 0x80) { n = i; break; }
		c = (c << 6) | (p[i] & 0x3F);
	}
	*pp += n;
	return c;
}

static size_t cp_count(const char *s)
{
	size_t n = 0;
	for (; *s; s++) if ((*s & 0xC0) != 0x80) n++;
	return n;
}

static int is_cjk(unsigned long c)
{
	return (c >= 0x4E00 && c <= 0x9FFF) || (c >= 0x3400 && c <= 0x4DBF) || (c >= 0xF900 && c <= 0xFAFF);
}

/* ---- HTML to text ---- */
static int tag_is(const char *p, const char *name)
{
	size_t n = strlen(name);
	return strncasecmp(p, name, n) == 0 && !isalnum((unsigned char)p[n]);
}

/* text of an HTML page: one line per block element; title copied out */
static char *html_text(const char *p, char **title)
{
	static const char *blocks[] = {"p", "br", "div", "li", "tr", "td", "h1", "h2", "h3", "h4", "h5",
		"h6", "table", "ul", "ol", "title", "dd", "dt", "pre", "blockquote", "hr"};
	Buf b = {0};
	buf_add(&b, "", 0);
	*title = NULL;
	while (*p) {
		if (*p == '&') { p += put_entity(&b, p, p + strnlen(p, 12)); continue; }
		if (*p != '<') { buf_add(&b, p++, 1); continue; }
		if (strncmp(p, "<!--", 4) == 0) {
			const char *e = strstr(p, "-->");
			p = e ? e + 3 : p + strlen(p);
			continue;
		}
		const char *q = p + 1 + (p[1] == '/');
		if (p[1] != '/' && (tag_is(q, "script") || tag_is(q, "style") || tag_is(q, "title"))) {
			char close[10];
			snprintf(close, sizeof close, "</%s", tag_is(q, "script") ? "script" : tag_is(q, "style") ? "style" : "title");
			const char *gt = strchr(p, '>');
			const char *e = gt ? strcasestr(gt, close) : NULL;
			if (gt && e && tag_is(q, "title") && !*title) {
				Buf t = {0};
				buf_add(&t, "", 0);
				for (const char *s = gt + 1; s < e; )
					if (*s == '&') s += put_entity(&t, s, e);
					else buf_add(&t, s++, 1);
				*title = t.s;
			}
			p = e ? e : p + strlen(p);
			continue;
		}
		for (size_t i = 0; i < sizeof blocks / sizeof blocks[0]; i++)
			if (tag_is(q, blocks[i])) { buf_add(&b, "\n", 1); break; }
		const char *gt = strchr(p, '>');
		p = gt ? gt + 1 : p + strlen(p);
		buf_add(&b, " ", 1);
	}
	if (!*title) *title = strdup("");
	return b.s;
}

/* white space runs become one space, newline runs one '\n'; trimmed */
static char *tidy(const char *s, int keep_lines)
{
	Buf b = {0};
	buf_add(&b, "", 0);
	int pending = 0;	/* 0 none, 1 space, 2 newline */
	for (; *s; s++) {
		unsigned char c = *s;
		if (c == '\n' || c == '\r') { if (keep_lines) pending = 2; else if (!pending) pending = 1; continue; }
		if (isspace(c)) { if (!pending) pending = 1; continue; }
		if (pending && b.len) buf_add(&b, pending == 2 ? "\n" : " ", 1);
		pending = 0;
		buf_add(&b, s, 1);
	}
	return b.s;
}

/* ---- words ---- */
typedef struct { char *w; int count, first; } Word;
typedef struct { Word *v; int n, cap; int *slot, nslot; } Words;	/* slot: hash of indexes + 1 */

static const char *en_stop[] = {"the", "and", "for", "are", "but", "not", "you", "all", "any", "can",
	"has", "had", "her", "was", "one", "our", "out", "his", "how", "its", "who", "did", "yes", "she",
	"him", "they", "them", "this", "that", "with", "from", "have", "were", "will", "what", "when",
	"your", "than", "then", "been", "into", "more", "some", "such", "only", "also", "there", "their",
	"which", "would", "about", "these", "those", "other", "after", "where", "while", "being", "is",
	"of", "to", "in", "on", "at", "by", "an", "as", "be", "or", "it", "we", "he", "if", "so", "no",
	"do", "up", "my", "me", "us", "am", "www", "http", "https", "com", "html", "nbsp", NULL};
static const char *zh_stop = "的了是在和与及或也就都而之这那个我你他她它们着把被呢吗吧啊从对为以于";

static unsigned hash(const char *w, size_t n)
{
	unsigned h = 2166136261u;
	while (n--) h = (h ^ (unsigned char)*w++) * 16777619u;
	return h;
}

static void add_word(Words *ws, const char *w, size_t n, int pos)
{
	if (ws->n * 2 >= ws->nslot) {	/* grow the table and put every word in again */
		free(ws->slot);
		ws->nslot = ws->nslot ? ws->nslot * 2 : 256;
		ws->slot = calloc(ws->nslot, sizeof *ws->slot);
		for (int i = 0; i < ws->n; i++) {
			unsigned h = hash(ws->v[i].w, strlen(ws->v[i].w)) % ws->nslot;
			while (ws->slot[h]) h = (h + 1) % ws->nslot;
			ws->slot[h] = i + 1;
		}
	}
	unsigned h = hash(w, n) % ws->nslot;
	for (; ws->slot[h]; h = (h + 1) % ws->nslot) {
		Word *x = &ws->v[ws->slot[h] - 1];
		if (strlen(x->w) == n && memcmp(x->w, w, n) == 0) { x->count++; return; }
	}
	if (ws->n == ws->cap) {
		ws->cap = ws->cap ? ws->cap * 2 : 64;
		ws->v = realloc(ws->v, ws->cap * sizeof *ws->v);
	}
	ws->v[ws->n] = (Word){strndup(w, n), 1, pos};
	ws->slot[h] = ++ws->n;
}

static int zh_stop_char(unsigned long c)
{
	for (const char *p = zh_stop; *p; )
		if (next_cp(&p) == c) return 1;
	return 0;
}

/* calls add for every word of text; ws NULL: only counts */
static int scan_words(const char *text, int ngram, Words *ws)
{
	int found = 0, pos = 0;
	const char *p = text;
	while (*p) {
		const char *start = p;
		unsigned long c = next_cp(&p);
		if (c < 0x80 && isalnum((int)c)) {
			while (*p && isalnum((unsigned char)*p)) p++;
			size_t n = p - start;
			char low[64];
			if (n < 2 || n >= sizeof low) continue;
			int digits = 1;
			for (size_t i = 0; i < n; i++) { low[i] = tolower((unsigned char)start[i]); digits &= isdigit((unsigned char)start[i]) != 0; }
			low[n] = 0;
			int stop = digits;
			for (int i = 0; en_stop[i] && !stop; i++) stop = strcmp(low, en_stop[i]) == 0;
			if (!stop) { found++; if (ws) add_word(ws, low, n, pos++); }
		} else if (is_cjk(c)) {
			const char *run[512];	/* starts of the characters of this CJK run */
			int k = 0;
			run[k++] = start;
			const char *q = p;
			while (k < 511 && *q) {
				const char *s = q;
				if (!is_cjk(next_cp(&q))) break;
				run[k++] = s;
				p = q;
			}
			run[k] = p;
			for (int i = 0; i + ngram <= k; i++) {
				int stop = 0;
				for (int j = i; j < i + ngram && !stop; j++) {
					const char *s = run[j];
					stop = zh_stop_char(next_cp(&s));
				}
				if (!stop) { found++; if (ws) add_word(ws, run[i], run[i + ngram] - run[i], pos++); }
			}
		}
	}
	return found;
}

/* A CJK piece that always stands beside the same character is part of a longer word:
 * "人工" that is always followed by "智" and then "能" grows to "人工智能". Returns malloc'd. */
static char *grow_word(const char *text, const char *w)
{
	char *word = strdup(w);
	const char *p = word;
	if (!is_cjk(next_cp(&p))) return word;
	for (int side = 0; side < 2; side++)
		for (int grown = 0; grown < 6; grown++) {
			size_t n = strlen(word);
			const char *hit = text, *nb = NULL;
			size_t nb_len = 0;
			int same = 1, hits = 0;
			while (same && (hit = strstr(hit, word)) != NULL) {
				const char *c = hit + n, *e;
				if (side == 1) {	/* the character before the hit */
					if (hit == text) { same = 0; break; }
					c = hit - 1;
					while (c > text && (*c & 0xC0) == 0x80) c--;
				}
				e = c;
				unsigned long cp = *c ? next_cp(&e) : 0;
				if (!is_cjk(cp) || zh_stop_char(cp) || (nb && ((size_t)(e - c) != nb_len || memcmp(c, nb, nb_len))))
					same = 0;
				nb = c;
				nb_len = e - c;
				hits++;
				hit += n;
			}
			if (!same || hits == 0) break;
			char *longer = malloc(n + nb_len + 1);
			if (side == 0) { memcpy(longer, word, n); memcpy(longer + n, nb, nb_len); }
			else { memcpy(longer, nb, nb_len); memcpy(longer + nb_len, word, n); }
			longer[n + nb_len] = 0;
			free(word);
			word = longer;
		}
	return word;
}

static int by_count(const void *a, const void *b)
{
	const Word *x = a, *y = b;
	return x->count != y->count ? y->count - x->count : x->first - y->first;
}

/* ---- abstract ---- */
typedef struct { char *s; size_t chars; double score; int order, used; } Sentence;

static int by_score(const void *a, const void *b)
{
	const Sentence *x = a, *y = b;
	if (x->score != y->score) return x->score < y->score ? 1 : -1;
	return x->order - y->order;
}

static int by_order(const void *a, const void *b)
{
	return ((const Sentence *)a)->order - ((const Sentence *)b)->order;
}

static int is_sentence_end(unsigned long c)
{
	return c == '.' || c == '!' || c == '?' || c == ';' || c == '\n' ||
		c == 0x3002 || c == 0xFF01 || c == 0xFF1F || c == 0xFF1B;
}

static char *make_abstract(const char *text, Words *top, int ngram, double ratio, int max, int min)
{
	Sentence *ss = NULL;
	int n = 0, cap = 0;
	for (const char *p = text; *p; ) {
		const char *start = p;
		while (*p) {
			unsigned long c = next_cp(&p);
			if (is_sentence_end(c) && (c != '.' || !*p || isspace((unsigned char)*p))) break;
		}
		char *raw = strndup(start, p - start);
		char *s = tidy(raw, 0);
		free(raw);
		if (!*s || (*s == ' ' && !s[1])) { free(s); continue; }
		if (n == cap) { cap = cap ? cap * 2 : 32; ss = realloc(ss, cap * sizeof *ss); }
		Words ws = {0};
		scan_words(s, ngram, &ws);
		double score = 0;
		for (int i = 0; i < ws.n; i++) {
			for (int j = 0; j < top->n; j++)
				if (strcmp(ws.v[i].w, top->v[j].w) == 0) { score += top->v[j].count * ws.v[i].count; break; }
			free(ws.v[i].w);
		}
		free(ws.v);
		free(ws.slot);
		ss[n] = (Sentence){s, cp_count(s), score, n, 0};
		n++;
	}
	size_t total = 0;
	for (int i = 0; i < n; i++) total += ss[i].chars;
	size_t want = ratio > 0 ? (size_t)(total * ratio) : (size_t)(max > 0 ? max : 200);
	if (max > 0 && want > (size_t)max) want = max;
	if (want < (size_t)(min > 0 ? min : 1)) want = min > 0 ? min : 1;
	qsort(ss, n, sizeof *ss, by_score);
	size_t len = 0;
	for (int i = 0; i < n && len < want; i++)
		if (len + ss[i].chars <= want || (len == 0 && max <= 0)) { ss[i].used = 1; len += ss[i].chars; }
	qsort(ss, n, sizeof *ss, by_order);
	Buf b = {0};
	buf_add(&b, "", 0);
	if (len == 0 && n > 0) {	/* even the best sentence is too long: cut it to `want` characters */
		qsort(ss, n, sizeof *ss, by_score);
		const char *p = ss[0].s;
		for (size_t i = 0; i < want && *p; i++) {
			const char *s = p;
			next_cp(&p);
			buf_add(&b, s, p - s);
		}
	}
	for (int i = 0; i < n; i++) {
		if (ss[i].used) {
			if (b.len && (unsigned char)b.s[b.len - 1] < 0x80 && (unsigned char)ss[i].s[0] < 0x80)
				buf_add(&b, " ", 1);
			buf_str(&b, ss[i].s);
		}
		free(ss[i].s);
	}
	free(ss);
	return b.s;
}

/* first date in text ("2008-05-01", "2008/5/1", "2008年5月1日") as yyyy-mm-dd, or "" */
static void find_date(const char *text, Buf *out)
{
	for (const char *p = text; *p; p++) {
		if (!isdigit((unsigned char)p[0]) || (p > text && isdigit((unsigned char)p[-1]))) continue;
		int y, m, d, used = 0;
		if ((sscanf(p, "%4d-%2d-%2d%n", &y, &m, &d, &used) == 3 || sscanf(p, "%4d/%2d/%2d%n", &y, &m, &d, &used) == 3 ||
			sscanf(p, "%4d\xE5\xB9\xB4%2d\xE6\x9C\x88%2d\xE6\x97\xA5%n", &y, &m, &d, &used) == 3) &&
			y >= 1900 && y <= 2100 && m >= 1 && m <= 12 && d >= 1 && d <= 31) {
			char s[16];
			snprintf(s, sizeof s, "%04d-%02d-%02d", y, m, d);
			buf_str(out, s);
			return;
		}
	}
}

void *InitParser(const char *DictDir)
{
	(void)DictDir;
	return calloc(1, 1);
}

void UnInitParser(void *p)
{
	free(p);
}

char *ParserFile(void *pParser, const char *Content, int bTxtFile, int ContentTag, int MutWordNum,
	int KeywordSum, double AbsRadio, int AbsMaxSize, int AbsMinSize)
{
	if (!pParser || !Content) return NULL;
	int ngram = (MutWordNum >= 2 && MutWordNum <= 4) ? MutWordNum : 2;
	char *title = NULL;
	char *raw = bTxtFile ? strdup(Content) : html_text(Content, &title);
	char *text = tidy(raw, 1);
	free(raw);
	if (!title) title = strdup("");
	Buf out = {0};
	buf_add(&out, "", 0);
	Words ws = {0};
	if (scan_words(text, ngram, &ws) > 0) {
		qsort(ws.v, ws.n, sizeof *ws.v, by_count);
		Words top = {ws.v, ws.n < KeywordSum ? ws.n : (KeywordSum > 0 ? KeywordSum : 0), 0, NULL, 0};
		Buf kw = {0};	/* "\nword\n" per keyword given, to leave out repeats */
		buf_add(&kw, "\n", 1);
		for (int i = 0, given = 0; (ContentTag & 1) && i < ws.n && given < top.n; i++) {
			char *w = grow_word(text, ws.v[i].w);
			char key[strlen(w) + 3];
			snprintf(key, sizeof key, "\n%s\n", w);
			if (!strstr(kw.s, key)) {
				char cnt[16];
				snprintf(cnt, sizeof cnt, ":%d", ws.v[i].count);
				if (given++) buf_add(&out, "\n", 1);
				buf_str(&out, w);
				buf_str(&out, cnt);
				buf_str(&kw, key + 1);
			}
			free(w);
		}
		free(kw.s);
		buf_str(&out, "\n\n");
		if (ContentTag & 2) { char *t = tidy(title, 0); buf_str(&out, t); free(t); }
		buf_str(&out, "\n\n");
		if (ContentTag & 16) buf_str(&out, text);
		buf_str(&out, "\n\n");
		if (ContentTag & 16) find_date(text, &out);
		buf_str(&out, "\n\n");
		if (ContentTag & 8) {
			char *abs = make_abstract(text, &top, ngram, AbsRadio, AbsMaxSize, AbsMinSize);
			buf_str(&out, abs);
			free(abs);
		}
		buf_str(&out, "\n\n");
	}
	for (int i = 0; i < ws.n; i++) free(ws.v[i].w);
	free(ws.v);
	free(ws.slot);
	free(title);
	free(text);
	return out.s;
}
