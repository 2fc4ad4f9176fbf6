/*
 * Stand-in for the mobile SDK's native core engine (see Cache.c): the where clauses of feature cursors and of cache
 * data removal, evaluated against a layer's features: comparisons (=, <>, !=, <, >, <=, >=), [NOT] LIKE with % and _,
 * [NOT] IN (...), [NOT] BETWEEN ... AND ..., IS [NOT] NULL, AND, OR, NOT and parentheses, over field names (any
 * case), numbers and 'quoted' strings ('' for a quote). Strings compare without case when the caller asks; a
 * comparison with a null value is false.
 */
#include <ctype.h>
#include <math.h>
#include <stdio.h>
#include <strings.h>
#include "Cache.h"

typedef enum { N_OR, N_AND, N_NOT, N_CMP, N_LIKE, N_IN, N_BETWEEN, N_NULL, N_FIELD, N_NUMBER, N_STRING } Kind;
enum { OP_EQ, OP_NE, OP_LT, OP_GT, OP_LE, OP_GE };

typedef struct Node
{
    Kind kind;
    int op, negate, field, count;
    double number;
    char *text;
    struct Node **args;
} Node;

struct Where
{
    Node *root;
    int ignoreCase;
};

enum { T_END, T_WORD, T_NUMBER, T_STRING, T_SYMBOL };

typedef struct
{
    const char *p;
    int type, error;
    char token[512];
    Layer *layer;
} Parser;

static void next(Parser *parser)
{
    const char *p = parser->p;
    while (isspace((unsigned char)*p))
        p++;
    size_t n = 0;
    char *token = parser->token;
    if (!*p)
        parser->type = T_END;
    else if (isalpha((unsigned char)*p) || *p == '_')
    {
        while ((isalnum((unsigned char)*p) || *p == '_' || *p == '.') && n < sizeof parser->token - 1)
            token[n++] = *p++;
        parser->type = T_WORD;
    }
    else if (isdigit((unsigned char)*p) || (*p == '.' && isdigit((unsigned char)p[1])))
    {
        char *end;
        strtod(p, &end);
        n = (size_t)(end - p) < sizeof parser->token - 1 ? (size_t)(end - p) : sizeof parser->token - 1;
        memcpy(token, p, n);
        p = end;
        parser->type = T_NUMBER;
    }
    else if (*p == '\'')
    {
        p++;
        while (*p && n < sizeof parser->token - 1)
        {
            if (*p == '\'' && p[1] != '\'')
                break;
            if (*p == '\'')
                p++;
            token[n++] = *p++;
        }
        if (*p != '\'')
            parser->error = 1;
        else
            p++;
        parser->type = T_STRING;
    }
    else
    {
        token[n++] = *p++;
        if ((token[0] == '<' && (*p == '>' || *p == '=')) || ((token[0] == '>' || token[0] == '!') && *p == '='))
            token[n++] = *p++;
        parser->type = T_SYMBOL;
    }
    token[n] = 0;
    parser->p = p;
}

static int take(Parser *parser, const char *word)
{
    if ((parser->type == T_WORD || parser->type == T_SYMBOL) && strcasecmp(parser->token, word) == 0)
    {
        next(parser);
        return 1;
    }
    return 0;
}

static Node *node(Kind kind)
{
    Node *n = calloc(1, sizeof(Node));
    n->kind = kind;
    return n;
}

static void add(Node *parent, Node *child)
{
    parent->args = realloc(parent->args, sizeof(Node *) * (size_t)(parent->count + 1));
    parent->args[parent->count++] = child;
}

static void free_node(Node *n)
{
    if (!n)
        return;
    for (int i = 0; i < n->count; i++)
        free_node(n->args[i]);
    free(n->args);
    free(n->text);
    free(n);
}

static Node *operand(Parser *parser)
{
    Node *n = node(N_NUMBER);
    int negative = 0;
    if (parser->type == T_SYMBOL && strcmp(parser->token, "-") == 0)
    {
        negative = 1;
        next(parser);
        if (parser->type != T_NUMBER)
            parser->error = 1;
    }
    if (parser->type == T_NUMBER)
    {
        n->kind = N_NUMBER;
        n->number = negative ? -atof(parser->token) : atof(parser->token);
    }
    else if (parser->type == T_STRING)
    {
        n->kind = N_STRING;
        n->text = strdup(parser->token);
    }
    else if (parser->type == T_WORD)
    {
        n->kind = N_FIELD;
        n->field = -1;
        for (int i = 0; i < parser->layer->fieldCount && n->field < 0; i++)
        {
            char *name = utf8_from_u16(parser->layer->fields[i].name);
            if (strcasecmp(name, parser->token) == 0)
                n->field = i;
            free(name);
        }
        if (n->field < 0)
            parser->error = 1;
    }
    else
        parser->error = 1;
    next(parser);
    return n;
}

static Node *or_expression(Parser *parser);

static Node *predicate(Parser *parser)
{
    if (parser->type == T_SYMBOL && strcmp(parser->token, "(") == 0)
    {
        next(parser);
        Node *inner = or_expression(parser);
        if (!take(parser, ")"))
            parser->error = 1;
        return inner;
    }
    Node *left = operand(parser), *n = node(N_CMP);
    add(n, left);
    n->negate = take(parser, "NOT");
    if (take(parser, "LIKE"))
    {
        n->kind = N_LIKE;
        add(n, operand(parser));
    }
    else if (take(parser, "IN"))
    {
        n->kind = N_IN;
        if (!take(parser, "("))
            parser->error = 1;
        do
            add(n, operand(parser));
        while (!parser->error && take(parser, ","));
        if (!take(parser, ")"))
            parser->error = 1;
    }
    else if (take(parser, "BETWEEN"))
    {
        n->kind = N_BETWEEN;
        add(n, operand(parser));
        if (!take(parser, "AND"))
            parser->error = 1;
        add(n, operand(parser));
    }
    else if (n->negate)
        parser->error = 1;
    else if (take(parser, "IS"))
    {
        n->kind = N_NULL;
        n->negate = take(parser, "NOT");
        if (!take(parser, "NULL"))
            parser->error = 1;
    }
    else
    {
        static const char *ops[] = { "=", "<>", "<", ">", "<=", ">=" };
        n->op = -1;
        for (int i = 0; i < 6 && n->op < 0; i++)
            if (parser->type == T_SYMBOL && strcmp(parser->token, ops[i]) == 0)
                n->op = i;
        if (parser->type == T_SYMBOL && strcmp(parser->token, "!=") == 0)
            n->op = OP_NE;
        if (n->op < 0)
            parser->error = 1;
        next(parser);
        add(n, operand(parser));
    }
    return n;
}

static Node *not_expression(Parser *parser)
{
    if (take(parser, "NOT"))
    {
        Node *n = node(N_NOT);
        add(n, not_expression(parser));
        return n;
    }
    return predicate(parser);
}

static Node *and_expression(Parser *parser)
{
    Node *left = not_expression(parser);
    while (!parser->error && take(parser, "AND"))
    {
        Node *n = node(N_AND);
        add(n, left);
        add(n, not_expression(parser));
        left = n;
    }
    return left;
}

static Node *or_expression(Parser *parser)
{
    Node *left = and_expression(parser);
    while (!parser->error && take(parser, "OR"))
    {
        Node *n = node(N_OR);
        add(n, left);
        add(n, and_expression(parser));
        left = n;
    }
    return left;
}

Where *where_parse(Layer *layer, const char *text, int ignoreCase)
{
    Parser parser = { 0 };
    parser.p = text ? text : "";
    parser.layer = layer;
    next(&parser);
    Where *where = calloc(1, sizeof(Where));
    where->ignoreCase = ignoreCase;
    if (parser.type != T_END)
        where->root = or_expression(&parser);
    if (parser.error || parser.type != T_END)
    {
        where_free(where);
        return NULL;
    }
    return where;
}

void where_free(Where *where)
{
    if (!where)
        return;
    free_node(where->root);
    free(where);
}

/* a value: 0 null, 1 number, 2 text */
typedef struct { int type; double number; const char *text; } Value;

static Value value_of(Node *n, Layer *layer, Feature *feature)
{
    Value v = { 0 };
    if (n->kind == N_NUMBER)
    {
        v.type = 1;
        v.number = n->number;
    }
    else if (n->kind == N_STRING)
    {
        v.type = 2;
        v.text = n->text;
    }
    else if (layer->fields[n->field].type == FT_OID)
    {
        v.type = 1;
        v.number = feature->fid;
    }
    else if (feature->values[n->field])
    {
        int type = layer->fields[n->field].type;
        int numeric = type == FT_INT16 || type == FT_INT32 || type == FT_SINGLE || type == FT_DOUBLE || type == FT_DATE;
        v.type = numeric ? 1 : 2;
        v.text = feature->values[n->field];
        v.number = numeric ? atof(v.text) : 0;
    }
    return v;
}

/* -1, 0 or 1; 2 when a value is null */
static int compare(Value a, Value b, int ignoreCase)
{
    if (!a.type || !b.type)
        return 2;
    char *end;
    if (a.type != b.type)
    {
        Value *text = a.type == 2 ? &a : &b;
        double number = strtod(text->text, &end);
        if (*text->text && !*end)
        {
            text->type = 1;
            text->number = number;
        }
    }
    if (a.type == 1 && b.type == 1)
        return a.number < b.number ? -1 : a.number > b.number ? 1 : 0;
    char x[64], y[64];
    const char *s = a.type == 2 ? a.text : (snprintf(x, sizeof x, "%.17g", a.number), x);
    const char *t = b.type == 2 ? b.text : (snprintf(y, sizeof y, "%.17g", b.number), y);
    int c = ignoreCase ? strcasecmp(s, t) : strcmp(s, t);
    return c < 0 ? -1 : c > 0;
}

static int like(const char *text, const char *pattern, int ignoreCase)
{
    for (; *pattern; pattern++, text++)
    {
        if (*pattern == '%')
        {
            for (const char *rest = text;; rest++)
            {
                if (like(rest, pattern + 1, ignoreCase))
                    return 1;
                if (!*rest)
                    return 0;
            }
        }
        if (!*text)
            return 0;
        if (*pattern != '_' && (ignoreCase ? tolower((unsigned char)*pattern) != tolower((unsigned char)*text) : *pattern != *text))
            return 0;
    }
    return !*text;
}

static int test(Node *n, Layer *layer, Feature *feature, int ignoreCase)
{
    switch (n->kind)
    {
        case N_OR: return test(n->args[0], layer, feature, ignoreCase) || test(n->args[1], layer, feature, ignoreCase);
        case N_AND: return test(n->args[0], layer, feature, ignoreCase) && test(n->args[1], layer, feature, ignoreCase);
        case N_NOT: return !test(n->args[0], layer, feature, ignoreCase);
        case N_NULL: return (value_of(n->args[0], layer, feature).type == 0) != n->negate;
        case N_LIKE:
        {
            Value v = value_of(n->args[0], layer, feature), p = value_of(n->args[1], layer, feature);
            if (v.type != 2 || p.type != 2)
                return 0;
            return like(v.text, p.text, ignoreCase) != n->negate;
        }
        case N_IN:
        {
            Value v = value_of(n->args[0], layer, feature);
            if (!v.type)
                return 0;
            for (int i = 1; i < n->count; i++)
                if (compare(v, value_of(n->args[i], layer, feature), ignoreCase) == 0)
                    return !n->negate;
            return n->negate;
        }
        case N_BETWEEN:
        {
            Value v = value_of(n->args[0], layer, feature);
            int low = compare(v, value_of(n->args[1], layer, feature), ignoreCase);
            int high = compare(v, value_of(n->args[2], layer, feature), ignoreCase);
            if (low == 2 || high == 2)
                return 0;
            return (low >= 0 && high <= 0) != n->negate;
        }
        case N_CMP:
        {
            int c = compare(value_of(n->args[0], layer, feature), value_of(n->args[1], layer, feature), ignoreCase);
            if (c == 2)
                return 0;
            switch (n->op)
            {
                case OP_EQ: return c == 0;
                case OP_NE: return c != 0;
                case OP_LT: return c < 0;
                case OP_GT: return c > 0;
                case OP_LE: return c <= 0;
                default: return c >= 0;
            }
        }
        default:
            return 0;
    }
}

int where_test(Where *where, Layer *layer, Feature *feature)
{
    return !where->root || test(where->root, layer, feature, where->ignoreCase);
}
