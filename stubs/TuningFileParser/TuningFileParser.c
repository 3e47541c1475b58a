/*
 * Stand-in for the native tuning file parser (TuningFileParser.dll) that TuningFileManager imports.
 * It reads the tuning file format described in the README with libxml2 and exports the functions
 * TuningFileManager declares. Returned text is allocated with malloc and released by FreeBuffer;
 * the text of GetXmlConstantValue belongs to the open document and is not freed by the caller.
 */
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <libxml/parser.h>
#include <libxml/tree.h>

/* The documents that are open now, for GetXmlConstantValue. */
typedef struct OpenDoc
{
    xmlDocPtr doc;
    struct OpenDoc *next;
} OpenDoc;

static OpenDoc *s_openDocs = NULL;

/* A growing text buffer. */
typedef struct
{
    char *data;
    size_t len;
    size_t cap;
} Text;

static void Append(Text *t, const char *s)
{
    size_t n = strlen(s);
    if (t->len + n + 1 > t->cap)
    {
        t->cap = (t->len + n + 1) * 2;
        t->data = realloc(t->data, t->cap);
    }
    memcpy(t->data + t->len, s, n + 1);
    t->len += n;
}

static int IsElement(xmlNodePtr node, const char *name)
{
    return node->type == XML_ELEMENT_NODE && (name == NULL || xmlStrcmp(node->name, BAD_CAST name) == 0);
}

static xmlNodePtr FindChild(xmlNodePtr parent, const char *name)
{
    xmlNodePtr node;
    for (node = parent ? parent->children : NULL; node != NULL; node = node->next)
    {
        if (IsElement(node, name))
            return node;
    }
    return NULL;
}

/* True when the element's attribute equals value. */
static int AttrIs(xmlNodePtr node, const char *attr, const char *value)
{
    xmlChar *prop = xmlGetProp(node, BAD_CAST attr);
    int same = prop != NULL && strcmp((const char *)prop, value) == 0;
    xmlFree(prop);
    return same;
}

/* Appends "name=text\r\n" for every child element of parent. */
static void AppendChildren(Text *t, xmlNodePtr parent)
{
    xmlNodePtr node;
    for (node = parent ? parent->children : NULL; node != NULL; node = node->next)
    {
        if (IsElement(node, NULL))
        {
            xmlChar *content = xmlNodeGetContent(node);
            Append(t, (const char *)node->name);
            Append(t, "=");
            Append(t, content ? (const char *)content : "");
            Append(t, "\r\n");
            xmlFree(content);
        }
    }
}

/* A malloc'd copy of an attribute of the root element, or NULL. */
static char *RootAttr(xmlDocPtr doc, const char *attr)
{
    xmlNodePtr root = doc ? xmlDocGetRootElement(doc) : NULL;
    xmlChar *prop = root ? xmlGetProp(root, BAD_CAST attr) : NULL;
    char *copy = prop ? strdup((const char *)prop) : NULL;
    xmlFree(prop);
    return copy;
}

/* Copies a root attribute into buf, or an empty string when there is none. */
static void CopyRootAttr(xmlDocPtr doc, const char *attr, char *buf, int len)
{
    char *value = RootAttr(doc, attr);
    if (buf != NULL && len > 0)
        snprintf(buf, len, "%s", value ? value : "");
    free(value);
}

static xmlDocPtr ReadFile(const char *filename)
{
    return xmlReadFile(filename, NULL, XML_PARSE_NONET | XML_PARSE_NOERROR | XML_PARSE_NOWARNING);
}

void *OpenTuningFile(const char *filename)
{
    xmlDocPtr doc = ReadFile(filename);
    if (doc != NULL)
    {
        OpenDoc *entry = malloc(sizeof(OpenDoc));
        entry->doc = doc;
        entry->next = s_openDocs;
        s_openDocs = entry;
    }
    return doc;
}

void CloseTuningFile(void *p)
{
    OpenDoc **link;
    for (link = &s_openDocs; *link != NULL; link = &(*link)->next)
    {
        if ((*link)->doc == p)
        {
            OpenDoc *entry = *link;
            *link = entry->next;
            free(entry);
            xmlFreeDoc((xmlDocPtr)p);
            return;
        }
    }
}

void FreeBuffer(void *pBuf)
{
    free(pBuf);
}

/* "name=value\r\n" for each element of <settings>. */
char *ParseSettings(void *pDoc)
{
    Text t = { NULL, 0, 0 };
    if (pDoc == NULL)
        return NULL;
    Append(&t, "");
    AppendChildren(&t, FindChild(xmlDocGetRootElement((xmlDocPtr)pDoc), "settings"));
    return t.data;
}

/*
 * The first <endpoint> block whose type and profile match, and whose mode matches when a mode is
 * asked, as "frequency=...\r\n[tuning-cp] :\r\n<k=v lines>\r\n[tuning-vlldp] :\r\n<k=v lines>\r\n".
 * Headphone files hold one device each, so brand and model select the file, not the block.
 */
char *ParseTuningData(void *p, const char *endpoint, const char *operatingMode, const char *brand, const char *model, const char *profile)
{
    xmlNodePtr node;
    (void)brand;
    (void)model;
    for (node = p ? xmlDocGetRootElement((xmlDocPtr)p)->children : NULL; node != NULL; node = node->next)
    {
        if (IsElement(node, "endpoint") && AttrIs(node, "type", endpoint) && AttrIs(node, "profile", profile)
            && (operatingMode == NULL || operatingMode[0] == '\0' || AttrIs(node, "mode", operatingMode)))
        {
            Text t = { NULL, 0, 0 };
            xmlNodePtr frequency = FindChild(node, "frequency");
            xmlChar *content = frequency ? xmlNodeGetContent(frequency) : NULL;
            Append(&t, "frequency=");
            Append(&t, content ? (const char *)content : "");
            Append(&t, "\r\n[tuning-cp] :\r\n");
            xmlFree(content);
            AppendChildren(&t, FindChild(node, "tuning-cp"));
            Append(&t, "\r\n[tuning-vlldp] :\r\n");
            AppendChildren(&t, FindChild(node, "tuning-vlldp"));
            Append(&t, "\r\n");
            return t.data;
        }
    }
    return NULL;
}

void GetBrandAndModel(const char *filename, char *brand, int brandLen, char *model, int modelLen)
{
    xmlDocPtr doc = ReadFile(filename);
    CopyRootAttr(doc, "brand", brand, brandLen);
    CopyRootAttr(doc, "model", model, modelLen);
    xmlFreeDoc(doc);
}

/* The text of <constants>/<constantName> in the first open file that has it. */
const char *GetXmlConstantValue(const char *constantName)
{
    OpenDoc *entry;
    for (entry = s_openDocs; entry != NULL; entry = entry->next)
    {
        xmlNodePtr constant = FindChild(FindChild(xmlDocGetRootElement(entry->doc), "constants"), constantName);
        if (constant != NULL && constant->children != NULL && constant->children->type == XML_TEXT_NODE)
            return (const char *)constant->children->content;
    }
    return NULL;
}

void GetFormatVersion(const char *filename, char *version, int verLen)
{
    xmlDocPtr doc = ReadFile(filename);
    CopyRootAttr(doc, "format_version", version, verLen);
    xmlFreeDoc(doc);
}

char *ParseTuningVersion(void *pDoc)
{
    return RootAttr((xmlDocPtr)pDoc, "tuning_version");
}

char *ParseTuningDate(void *pDoc)
{
    return RootAttr((xmlDocPtr)pDoc, "tuning_date");
}
