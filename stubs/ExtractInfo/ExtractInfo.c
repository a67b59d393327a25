/*
 * ExtractInfo.c - stand-in for the native ExtractInfo.dll that 008 (SYRAVIO.VALBETOR.SDManager)
 * calls through DllImport (ThreadTask.cs, ParseOPML.cs, SearchRule.cs). Built with gcc into
 * libExtractInfo.so; Mono maps "ExtractInfo.dll" to that name. Strings are UTF-8.
 *
 * Exports:
 *   int   ExtractContent(int Type, const char *Content, const char *BaseUrl, const char *Rule, cb)
 *   void *InitSearchRule(const char *Rule, const char *ConditionMapRule, const char *ChangePage)
 *   void  ParseSearchUrl(void *SearchRule, const char *Condition, cb)
 *   void  UnInitSearchRule(void *SearchRule)
 * cb is the managed dgtSetResult: int cb(const char *value, int index). index >= 0 sets field
 * `index` of the current record, index -100 ends the record. A zero return stops the extraction.
 * Every record sends all of its fields (empty strings for missing ones), then -100.
 *
 * ExtractContent types (SearchEngineFlagDefine):
 *   1 (_ExtractListRule) result list of a search-engine page by ExtractRule (below). Returns the
 *     number of records found: > 0 tells SiteRule that a next page may be fetched.
 *   2 (_RssRule) items of an RSS (<item>) or Atom (<entry>) feed, 10 fields each:
 *     [0] title [1] link [2] description/summary [3] category [4] author (author, dc:creator)
 *     [5] comments [6] guid/id [7] enclosure url [8] pubDate (pubDate, dc:date, updated)
 *     [9] channel title. Text is stripped of tags and CDATA, entities decoded. Returns the count.
 *   3 (_ExtractHtml) links of an HTML page, 3 fields: [0] anchor text [1] absolute URL
 *     (resolved against <base href> or BaseUrl, fragment cut, javascript:/mailto: skipped)
 *     [2] "". Returns the count.
 *   4 OPML outlines: for every <outline> with xmlUrl (or url/htmlUrl): field 0 = title (title or
 *     text attribute), then field 1 = url, then -100. Returns the number of outlines, -1 when the
 *     text is no OPML (no <opml).
 *   Other types or NULL content return -1.
 *
 * Search rule (the 5 '\u0007'-separated fields stored per search engine, TaskObject.cs):
 *   [1] Rule: URL template; optional POST data after the first '\n'. Placeholders are "__NAME"
 *       (NAME = letters and digits): __PAGENO takes the page value, any other __NAME takes the
 *       value of condition key NAME (e.g. __KEYWORD <- KEYWORD), or of the key mapped to it by
 *       ConditionMapRule; a placeholder with no value becomes "". Values are put in as they come
 *       in the condition (already URL-encoded).
 *   [2] ChangePageRule: "first,step"; page value = first + PAGENO * step. Empty or bad: "1,1"
 *       (so page index 0 gives 1). Example "0,10" gives 0, 10, 20 for result offsets.
 *   [3] ConditionMapRule: empty, or "KEY=__NAME" entries separated by ';' or '\n', meaning the
 *       value of condition key KEY fills placeholder __NAME (e.g. "Filter=__FT").
 *   Condition (ParseSearchUrl): "KEY=value&KEY2=value2&PAGENO=n".
 *   ParseSearchUrl calls cb(url, 0) and, when the rule has POST data, cb(postdata, 1).
 *
 * ExtractRule ([4], type 1), plain begin/end markers, one line per entry ('\n' separated,
 * '\r' ignored), the columns of a line separated by a TAB:
 *   line 1:  <record begin>TAB<record end>
 *            Each record starts after an occurrence of <record begin> and ends at the next
 *            <record end> (empty end: at the next <record begin> or the end of the page).
 *   line 2+: <field>TAB<before>TAB<after>
 *            <field> is the field index (0, 1, ...), with a 'u' after it for a link ("1u").
 *            The lines are searched inside the record in their order, each one after the end
 *            of the previous match: the value is the text between <before> and the next
 *            <after>. Tags are stripped, entities decoded, white space collapsed; a link is
 *            resolved against the page URL instead. <before> not found: the value is "" and
 *            the search position stays. Fields 0 .. highest index are sent for every record.
 *   A rule without its record line gives -1. A record whose values are all empty is not sent.
 *   The usual fields are 0 title, 1 link, 2 abstract (the resource's ResultIndexs map them to
 *   the result columns). Example:
 *     <div class="result">TAB</div>
 *     1uTAB<a href="TAB"
 *     0TAB>TAB</a>
 *     2TAB<p>TAB</p>
 */

#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

typedef int (*SetResult)(const char *value, int index);

/* ---- growing string ---- */
#include "../buf.h"

static char *dup_n(const char *p, size_t n)
{
	char *r = malloc(n + 1);
	memcpy(r, p, n);
	r[n] = 0;
	return r;
}

/* case-insensitive search of needle in [p, end) */
static const char *find_ci(const char *p, const char *end, const char *needle)
{
	size_t n = strlen(needle);
	for (; p && p + n <= end; p++)
		if (strncasecmp(p, needle, n) == 0)
			return p;
	return NULL;
}

/* plain (case-sensitive) search in [p, end) */
static const char *find_cs(const char *p, const char *end, const char *needle)
{
	size_t n = strlen(needle);
	for (; p + n <= end; p++)
		if (memcmp(p, needle, n) == 0)
			return p;
	return NULL;
}

/* ---- text cleanup: tags, CDATA and entities out, white space collapsed ---- */
/* the text of [p, end): tags, comments and CDATA markers removed, entities decoded, runs of
 * white space made one space, trimmed. Returns a malloc'd string. */
static char *clean_text(const char *p, const char *end)
{
	Buf raw = {0}, out = {0};
	buf_add(&raw, "", 0);
	while (p < end) {
		if (*p == '<') {
			if (end - p >= 9 && strncmp(p, "<![CDATA[", 9) == 0) {
				const char *e = find_cs(p + 9, end, "]]>");
				if (!e) e = end;
				buf_add(&raw, p + 9, e - p - 9);	/* CDATA may hold escaped HTML: cleaned below */
				p = e + 3;
				continue;
			}
			if (end - p >= 4 && strncmp(p, "<!--", 4) == 0) {
				const char *e = find_cs(p + 4, end, "-->");
				p = e ? e + 3 : end;
				continue;
			}
			const char *e = memchr(p, '>', end - p);
			buf_add(&raw, " ", 1);
			p = e ? e + 1 : end;
			continue;
		}
		if (*p == '&') { p += put_entity(&raw, p, end); continue; }
		buf_add(&raw, p++, 1);
	}
	/* entities may have produced tags (escaped HTML in RSS descriptions): strip again */
	int space = 1;
	buf_add(&out, "", 0);
	for (const char *q = raw.s; *q; q++) {
		if (*q == '<' && (isalpha((unsigned char)q[1]) || q[1] == '/' || q[1] == '!')) {
			const char *e = strchr(q, '>');
			if (e) { q = e; if (!space) { buf_add(&out, " ", 1); space = 1; } continue; }
		}
		if (isspace((unsigned char)*q)) {
			if (!space) { buf_add(&out, " ", 1); space = 1; }
		} else {
			buf_add(&out, q, 1);
			space = 0;
		}
	}
	if (out.len && out.s[out.len - 1] == ' ')
		out.s[--out.len] = 0;
	free(raw.s);
	return out.s;
}

/* ---- URLs ---- */
static int has_scheme(const char *u)
{
	const char *p = u;
	while (isalnum((unsigned char)*p) || *p == '+' || *p == '-' || *p == '.') p++;
	return p > u && *p == ':';
}

/* removes "./" and "../" segments from the path part of an absolute URL, in place */
static void remove_dots(char *url)
{
	char *path = strstr(url, "://");
	path = path ? strchr(path + 3, '/') : NULL;
	if (!path) return;
	char *q = path + strcspn(path, "?");
	char tail[strlen(q) + 1];
	strcpy(tail, q);
	*q = 0;
	char *out = path, *in = path;
	while (*in) {
		if (strncmp(in, "/./", 3) == 0) in += 2;
		else if (strcmp(in, "/.") == 0) { in[1] = 0; }
		else if (strncmp(in, "/../", 4) == 0 || strcmp(in, "/..") == 0) {
			in += 3;
			if (*in == 0) { in--; *in = '/'; }
			while (out > path && *--out != '/') ;
			*out = 0;
		} else {
			char *next = strchr(in + 1, '/');
			size_t n = next ? (size_t)(next - in) : strlen(in);
			memmove(out, in, n);
			out += n;
			in += n;
		}
	}
	*out = 0;
	strcat(path, tail);
}

/* href resolved against base; returns a malloc'd absolute URL */
static char *resolve_url(const char *base, const char *href)
{
	Buf b = {0};
	while (isspace((unsigned char)*href)) href++;
	if (has_scheme(href) || !base || !*base) return strdup(href);
	size_t blen = strcspn(base, "\n");		/* a search URL may carry POST data after '\n' */
	const char *hs = strstr(base, "://");
	if (!hs || (size_t)(hs - base) > blen) return strdup(href);
	const char *host = hs + 3;
	const char *path = host + strcspn(host, "/?#\n");
	if (href[0] == '/' && href[1] == '/') {
		buf_add(&b, base, hs - base + 1);
		buf_str(&b, href);
	} else if (href[0] == '/') {
		buf_add(&b, base, path - base);
		buf_str(&b, href);
	} else if (href[0] == '?' || href[0] == 0) {
		buf_add(&b, base, path + strcspn(path, "?#\n") - base);
		buf_str(&b, href);
	} else {
		const char *q = path + strcspn(path, "?#\n");
		const char *slash = q;
		while (slash > path && *(slash - 1) != '/') slash--;
		if (slash == path) { buf_add(&b, base, path - base); buf_add(&b, "/", 1); }
		else buf_add(&b, base, slash - base);
		buf_str(&b, href);
	}
	remove_dots(b.s);
	return b.s;
}

/* ---- XML / HTML pieces ---- */

/* finds the start tag "<name" (followed by space, '>' or '/') in [p, end) */
static const char *find_tag(const char *p, const char *end, const char *name)
{
	size_t n = strlen(name);
	while ((p = find_ci(p, end, "<")) != NULL) {
		if (p + 1 + n < end && strncasecmp(p + 1, name, n) == 0 &&
			(isspace((unsigned char)p[1 + n]) || p[1 + n] == '>' || p[1 + n] == '/'))
			return p;
		p++;
	}
	return NULL;
}

/* value of attribute attr in the tag starting at tag (malloc'd, entities decoded) or NULL */
static char *get_attr(const char *tag, const char *end, const char *attr)
{
	const char *close = memchr(tag, '>', end - tag);
	if (!close) close = end;
	size_t n = strlen(attr);
	for (const char *p = tag + 1; p + n < close; p++) {
		if (!isspace((unsigned char)p[-1]) || strncasecmp(p, attr, n) != 0) continue;
		const char *q = p + n;
		while (q < close && isspace((unsigned char)*q)) q++;
		if (q >= close || *q != '=') continue;
		q++;
		while (q < close && isspace((unsigned char)*q)) q++;
		const char *v = q, *ve;
		if (*q == '"' || *q == '\'') {
			v = q + 1;
			ve = memchr(v, *q, close - v);
			if (!ve) ve = close;
		} else {
			ve = v;
			while (ve < close && !isspace((unsigned char)*ve) && *ve != '/') ve++;
		}
		Buf b = {0};
		buf_add(&b, "", 0);
		for (const char *s = v; s < ve; )
			if (*s == '&') s += put_entity(&b, s, ve);
			else buf_add(&b, s++, 1);
		return b.s;
	}
	return NULL;
}

/* cleaned text of the first element <name>..</name> in [p, end), "" when missing.
 * If tag_out is given it receives the start tag (or NULL). */
static char *element_text(const char *p, const char *end, const char *name, const char **tag_out)
{
	const char *t = find_tag(p, end, name);
	if (tag_out) *tag_out = t;
	if (!t) return strdup("");
	const char *gt = memchr(t, '>', end - t);
	if (!gt || gt[-1] == '/') return strdup("");
	char close[64];
	snprintf(close, sizeof close, "</%s", name);
	const char *e = find_ci(gt + 1, end, close);
	return clean_text(gt + 1, e ? e : end);
}

/* ---- type 2: RSS / Atom ---- */
static int extract_rss(const char *text, SetResult cb)
{
	const char *end = text + strlen(text);
	int atom = find_tag(text, end, "item") == NULL;
	const char *item_tag = atom ? "entry" : "item";
	const char *first = find_tag(text, end, item_tag);
	char *channel = element_text(text, first ? first : end, "title", NULL);
	int count = 0;
	const char *p = text;
	while ((p = find_tag(p, end, item_tag)) != NULL) {
		const char *ie = find_ci(p, end, atom ? "</entry" : "</item");
		if (!ie) ie = end;
		const char *tag;
		char *f[10];
		f[0] = element_text(p, ie, "title", NULL);
		f[1] = element_text(p, ie, "link", &tag);
		if (!*f[1] && tag) {		/* Atom: <link href="..."/> */
			char *h = get_attr(tag, ie, "href");
			if (h) { free(f[1]); f[1] = h; }
		}
		f[2] = element_text(p, ie, "description", NULL);
		if (!*f[2]) { free(f[2]); f[2] = element_text(p, ie, "summary", NULL); }
		if (!*f[2]) { free(f[2]); f[2] = element_text(p, ie, "content", NULL); }
		f[3] = element_text(p, ie, "category", &tag);
		if (!*f[3] && tag) { char *t = get_attr(tag, ie, "term"); if (t) { free(f[3]); f[3] = t; } }
		f[4] = element_text(p, ie, "author", NULL);
		if (!*f[4]) { free(f[4]); f[4] = element_text(p, ie, "dc:creator", NULL); }
		f[5] = element_text(p, ie, "comments", NULL);
		f[6] = element_text(p, ie, atom ? "id" : "guid", NULL);
		f[7] = strdup("");
		if (find_tag(p, ie, "enclosure")) {
			char *u = get_attr(find_tag(p, ie, "enclosure"), ie, "url");
			if (u) { free(f[7]); f[7] = u; }
		}
		f[8] = element_text(p, ie, "pubDate", NULL);
		if (!*f[8]) { free(f[8]); f[8] = element_text(p, ie, "dc:date", NULL); }
		if (!*f[8]) { free(f[8]); f[8] = element_text(p, ie, "published", NULL); }
		if (!*f[8]) { free(f[8]); f[8] = element_text(p, ie, "updated", NULL); }
		f[9] = strdup(channel);
		int go = 1;
		for (int i = 0; i < 10; i++) {
			if (go && !cb(f[i], i)) go = 0;
			free(f[i]);
		}
		if (!go || !cb("", -100)) { count++; break; }
		count++;
		p = ie;
	}
	free(channel);
	return count;
}

/* ---- type 3: links of an HTML page ---- */
static int extract_links(const char *text, const char *base_url, SetResult cb)
{
	const char *end = text + strlen(text);
	const char *bt = find_tag(text, end, "base");
	char *base = bt ? get_attr(bt, end, "href") : NULL;
	if (!base) base = strdup(base_url ? base_url : "");
	int count = 0;
	const char *p = text;
	while (p < end && (p = strchr(p, '<')) != NULL) {
		if (strncmp(p, "<!--", 4) == 0) {
			const char *e = strstr(p + 4, "-->");
			p = e ? e + 3 : end;
			continue;
		}
		if (!((p[1] == 'a' || p[1] == 'A') && (isspace((unsigned char)p[2])))) { p++; continue; }
		const char *gt = strchr(p, '>');
		if (!gt) break;
		char *href = get_attr(p, end, "href");
		const char *ae = find_ci(gt + 1, end, "</a");
		if (!ae) ae = end;
		if (href) {
			href[strcspn(href, "#")] = 0;
			char *url = resolve_url(base, href);
			if (strncasecmp(url, "http://", 7) == 0 || strncasecmp(url, "https://", 8) == 0) {
				char *title = clean_text(gt + 1, ae);
				if (!*title) { char *t = get_attr(p, end, "title"); if (t) { free(title); title = t; } }
				int go = cb(title, 0) && cb(url, 1) && cb("", 2) && cb("", -100);
				free(title);
				count++;
				if (!go) { free(url); free(href); break; }
			}
			free(url);
			free(href);
		}
		p = ae;
	}
	free(base);
	return count;
}

/* ---- type 4: OPML outlines ---- */
static int extract_opml(const char *text, SetResult cb)
{
	const char *end = text + strlen(text);
	if (!find_tag(text, end, "opml")) return -1;
	static const char *url_attrs[] = {"xmlUrl", "url", "htmlUrl"};
	int count = 0;
	const char *p = text;
	while ((p = find_tag(p, end, "outline")) != NULL) {
		char *url = NULL, *title;
		for (int i = 0; i < 3 && !url; i++)
			url = get_attr(p, end, url_attrs[i]);
		if (url) {
			title = get_attr(p, end, "title");
			if (!title || !*title) { free(title); title = get_attr(p, end, "text"); }
			if (!title) title = strdup("");
			cb(title, 0);
			cb(url, 1);
			cb("", -100);
			count++;
			free(title);
			free(url);
		}
		p++;
	}
	return count;
}

/* ---- type 1: result list by ExtractRule ---- */
typedef struct { int index, is_url; char *before, *after; } RuleField;

/* splits a line into TAB separated columns (in place); returns the column count */
static int split_tabs(char *line, char **col, int max)
{
	int n = 0;
	col[n++] = line;
	for (char *p = line; *p && n < max; p++)
		if (*p == '\t') { *p = 0; col[n++] = p + 1; }
	return n;
}

static int extract_by_rule(const char *text, const char *page_url, const char *rule, SetResult cb)
{
	char *r = strdup(rule);
	for (char *p = r; *p; p++) if (*p == '\r') memmove(p, p + 1, strlen(p));
	char *save, *line = strtok_r(r, "\n", &save);
	char *col[3];
	if (!line || split_tabs(line, col, 2) < 2 || !*col[0]) { free(r); return -1; }
	const char *rec_begin = col[0], *rec_end = col[1];
	RuleField f[32];
	int nf = 0, width = 0;
	while ((line = strtok_r(NULL, "\n", &save)) != NULL && nf < 32) {
		if (split_tabs(line, col, 3) < 3 || !isdigit((unsigned char)*col[0])) continue;
		char *suffix;
		f[nf].index = strtol(col[0], &suffix, 10);
		f[nf].is_url = (*suffix == 'u' || *suffix == 'U');
		f[nf].before = col[1];
		f[nf].after = col[2];
		if (f[nf].index >= 32) continue;
		if (f[nf].index + 1 > width) width = f[nf].index + 1;
		nf++;
	}
	int count = 0;
	const char *end = text + strlen(text);
	const char *p = text;
	while ((p = find_ci(p, end, rec_begin)) != NULL) {
		const char *rs = p + strlen(rec_begin);
		const char *re = *rec_end ? find_ci(rs, end, rec_end) : find_ci(rs, end, rec_begin);
		if (!re) re = end;
		char *val[32] = {0};
		int any = 0;
		const char *pos = rs;
		for (int i = 0; i < nf; i++) {
			const char *b = *f[i].before ? find_ci(pos, re, f[i].before) : pos;
			if (!b) continue;
			const char *vs = b + strlen(f[i].before);
			const char *ve = *f[i].after ? find_ci(vs, re, f[i].after) : re;
			if (!ve) ve = re;
			char *v;
			if (f[i].is_url) {
				char *raw = clean_text(vs, ve);
				v = resolve_url(page_url, raw);
				free(raw);
			} else
				v = clean_text(vs, ve);
			if (*v) any = 1;
			free(val[f[i].index]);
			val[f[i].index] = v;
			pos = ve + strlen(f[i].after);
			if (pos > re) pos = re;
		}
		int go = 1;
		if (any) {
			for (int i = 0; i < width && go; i++)
				go = cb(val[i] ? val[i] : "", i);
			go = go && cb("", -100);
			count++;
		}
		for (int i = 0; i < width; i++) free(val[i]);
		if (!go) break;
		p = (re < end && *rec_end) ? re + strlen(rec_end) : re;
	}
	free(r);
	return count;
}

int ExtractContent(int Type, const char *FileContent, const char *BaseUrl, const char *Rule, SetResult cb)
{
	if (!FileContent || !cb) return -1;
	switch (Type) {
	case 1: return Rule ? extract_by_rule(FileContent, BaseUrl, Rule, cb) : -1;
	case 2: return extract_rss(FileContent, cb);
	case 3: return extract_links(FileContent, BaseUrl, cb);
	case 4: return extract_opml(FileContent, cb);
	default: return -1;
	}
}

/* ---- search rules ---- */
typedef struct {
	char *url, *post;	/* template parts */
	long first, step;	/* ChangePageRule */
	char *map;		/* ConditionMapRule, "KEY=__NAME;..." */
} SearchRule;

void *InitSearchRule(const char *Rule, const char *ConditionMapRule, const char *ChangePage)
{
	SearchRule *s = calloc(1, sizeof *s);
	const char *rule = Rule ? Rule : "";
	const char *nl = strchr(rule, '\n');
	s->url = nl ? dup_n(rule, nl - rule) : strdup(rule);
	s->post = nl ? strdup(nl + 1) : NULL;
	size_t ul = strlen(s->url);
	if (ul && s->url[ul - 1] == '\r') s->url[ul - 1] = 0;
	s->first = 1;
	s->step = 1;
	if (ChangePage && *ChangePage) {
		char *e;
		long a = strtol(ChangePage, &e, 10);
		if (e != ChangePage && *e == ',') {
			char *e2;
			long b = strtol(e + 1, &e2, 10);
			if (e2 != e + 1) { s->first = a; s->step = b; }
		}
	}
	s->map = strdup(ConditionMapRule ? ConditionMapRule : "");
	return s;
}

void UnInitSearchRule(void *p)
{
	SearchRule *s = p;
	if (!s) return;
	free(s->url);
	free(s->post);
	free(s->map);
	free(s);
}

/* value of key (length n) in "K=v&K2=v2", malloc'd, or NULL */
static char *cond_value(const char *cond, const char *key, size_t n)
{
	for (const char *p = cond; p && *p; ) {
		const char *amp = strchr(p, '&');
		const char *eq = memchr(p, '=', amp ? (size_t)(amp - p) : strlen(p));
		if (eq && (size_t)(eq - p) == n && strncmp(p, key, n) == 0)
			return amp ? dup_n(eq + 1, amp - eq - 1) : strdup(eq + 1);
		p = amp ? amp + 1 : NULL;
	}
	return NULL;
}

/* value for placeholder __name: PAGENO, a mapped key, or the key of the same name */
static char *placeholder_value(const SearchRule *s, const char *cond, const char *name, size_t n)
{
	if (n == 6 && strncmp(name, "PAGENO", 6) == 0) {
		char *pg = cond_value(cond, "PAGENO", 6);
		long page = pg ? strtol(pg, NULL, 10) : 0;
		free(pg);
		char num[32];
		snprintf(num, sizeof num, "%ld", s->first + page * s->step);
		return strdup(num);
	}
	for (const char *p = s->map; *p; ) {
		size_t len = strcspn(p, ";\n");
		const char *eq = memchr(p, '=', len);
		if (eq) {
			const char *target = eq + 1;
			while (*target == ' ') target++;
			if (strncmp(target, "__", 2) == 0 && (size_t)(p + len - target - 2) >= n &&
				strncmp(target + 2, name, n) == 0 && !isalnum((unsigned char)target[2 + n])) {
				char *v = cond_value(cond, p, eq - p);
				if (v) return v;
			}
		}
		p += len;
		if (*p) p++;
	}
	char *v = cond_value(cond, name, n);
	return v ? v : strdup("");
}

static char *fill_template(const SearchRule *s, const char *tpl, const char *cond)
{
	Buf b = {0};
	buf_add(&b, "", 0);
	for (const char *p = tpl; *p; ) {
		if (p[0] == '_' && p[1] == '_' && isalnum((unsigned char)p[2])) {
			const char *name = p + 2, *e = name;
			while (isalnum((unsigned char)*e)) e++;
			char *v = placeholder_value(s, cond, name, e - name);
			buf_str(&b, v);
			free(v);
			p = e;
		} else
			buf_add(&b, p++, 1);
	}
	return b.s;
}

void ParseSearchUrl(void *p, const char *Condition, SetResult cb)
{
	SearchRule *s = p;
	if (!s || !cb) return;
	const char *cond = Condition ? Condition : "";
	char *url = fill_template(s, s->url, cond);
	cb(url, 0);
	free(url);
	if (s->post) {
		char *post = fill_template(s, s->post, cond);
		cb(post, 1);
		free(post);
	}
}
