/*
 * Stand-in for the mobile SDK's native projection engine (ESRIMobilePE.dll), which can't be had
 * here: the same entry points, written from the SDK's calls. It reads coordinate systems from
 * their well-known text (GEOGCS / PROJCS with the Transverse_Mercator, Lambert_Conformal_Conic,
 * Mercator and Mercator_Auxiliary_Sphere projections), projects and unprojects on the ellipsoid,
 * and converts between geographic systems through geocentric coordinates (translation, seven
 * parameter and longitude rotation methods). Any other text is refused (a null handle).
 * Strings cross as UTF-16.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <stdio.h>
#include <strings.h>

typedef uint16_t wchar16;

#define PI 3.14159265358979323846
#define NAME_MAX_CHARS 64

/* ---------------------------------------------------------------- strings */

static char *to_ascii(const wchar16 *text)
{
    size_t n = 0;
    while (text && text[n])
        n++;
    char *s = malloc(n + 1);
    for (size_t i = 0; i < n; i++)
        s[i] = text[i] < 128 ? (char)text[i] : '?';
    s[n] = 0;
    return s;
}

static void copy_out(wchar16 *buffer, const char *text, size_t max)
{
    size_t i = 0;
    for (; text[i] && i + 1 < max; i++)
        buffer[i] = (unsigned char)text[i];
    buffer[i] = 0;
}

/* ---------------------------------------------------------------- objects */

typedef struct { char name[NAME_MAX_CHARS]; double factor; } Unit;
typedef struct { char name[NAME_MAX_CHARS]; double a, invf; } Spheroid;
typedef struct { char name[NAME_MAX_CHARS]; Spheroid spheroid; } Datum;

typedef struct CoordSys
{
    int valid, projected;
    char name[NAME_MAX_CHARS];
    Datum datum;
    double primem;               /* prime meridian, degrees */
    Unit unit;                   /* angular (radians per unit) or linear (meters per unit) */
    struct CoordSys *geogcs;     /* projected systems: their geographic system */
    char projection[NAME_MAX_CHARS];
    char parameterNames[16][NAME_MAX_CHARS];
    double parameterValues[16];
    int parameterCount;
} CoordSys;

typedef struct { double value; } Parameter;
typedef struct { char name[NAME_MAX_CHARS]; Parameter parameters[16]; } Method;

typedef struct
{
    char name[NAME_MAX_CHARS];
    char method[NAME_MAX_CHARS];
    CoordSys gcs1, gcs2;
    double p[16];
} GeogTran;

/* ---------------------------------------------------------------- WKT parsing */

typedef struct Node
{
    char keyword[32];
    char *text;                  /* first quoted value */
    double numbers[16];
    int numberCount;
    struct Node *children[32];
    int childCount;
} Node;

static void free_node(Node *node)
{
    if (!node)
        return;
    for (int i = 0; i < node->childCount; i++)
        free_node(node->children[i]);
    free(node->text);
    free(node);
}

static void skip_space(const char **p)
{
    while (**p && isspace((unsigned char)**p))
        (*p)++;
}

static Node *parse_node(const char **p)
{
    skip_space(p);
    Node *node = calloc(1, sizeof(Node));
    size_t k = 0;
    while (isalnum((unsigned char)**p) || **p == '_')
    {
        if (k + 1 < sizeof(node->keyword))
            node->keyword[k++] = (char)toupper((unsigned char)**p);
        (*p)++;
    }
    skip_space(p);
    if (k == 0 || (**p != '[' && **p != '('))
    {
        free_node(node);
        return NULL;
    }
    char close = **p == '[' ? ']' : ')';
    (*p)++;
    for (;;)
    {
        skip_space(p);
        if (**p == '"')
        {
            const char *start = ++(*p);
            while (**p && **p != '"')
                (*p)++;
            if (!**p)
                break;
            if (!node->text)
            {
                node->text = malloc((size_t)(*p - start) + 1);
                memcpy(node->text, start, (size_t)(*p - start));
                node->text[*p - start] = 0;
            }
            (*p)++;
        }
        else if (**p == '-' || **p == '+' || **p == '.' || isdigit((unsigned char)**p))
        {
            char *end;
            double value = strtod(*p, &end);
            if (end == *p)
                break;
            if (node->numberCount < 16)
                node->numbers[node->numberCount++] = value;
            *p = end;
        }
        else if (isalpha((unsigned char)**p))
        {
            Node *child = parse_node(p);
            if (!child)
                break;
            if (node->childCount < 32)
                node->children[node->childCount++] = child;
            else
                free_node(child);
        }
        else
            break;
        skip_space(p);
        if (**p == ',')
        {
            (*p)++;
            continue;
        }
        if (**p == close)
        {
            (*p)++;
            return node;
        }
        break;
    }
    free_node(node);
    return NULL;
}

static Node *child(Node *node, const char *keyword)
{
    for (int i = 0; i < node->childCount; i++)
        if (strcmp(node->children[i]->keyword, keyword) == 0)
            return node->children[i];
    return NULL;
}

static void set_name(char *target, const char *text)
{
    strncpy(target, text ? text : "", NAME_MAX_CHARS - 1);
    target[NAME_MAX_CHARS - 1] = 0;
}

static int read_geogcs(Node *node, CoordSys *cs)
{
    Node *datum = child(node, "DATUM");
    Node *spheroid = datum ? child(datum, "SPHEROID") : NULL;
    Node *unit = child(node, "UNIT");
    Node *primem = child(node, "PRIMEM");
    if (!spheroid || spheroid->numberCount < 2 || !unit || unit->numberCount < 1 || unit->numbers[0] <= 0)
        return 0;
    cs->valid = 1;
    set_name(cs->name, node->text);
    set_name(cs->datum.name, datum->text);
    set_name(cs->datum.spheroid.name, spheroid->text);
    cs->datum.spheroid.a = spheroid->numbers[0];
    cs->datum.spheroid.invf = spheroid->numbers[1];
    cs->primem = primem && primem->numberCount ? primem->numbers[0] : 0;
    set_name(cs->unit.name, unit->text);
    cs->unit.factor = unit->numbers[0];
    return cs->datum.spheroid.a > 0;
}

static const char *s_projections[] = {
    "Transverse_Mercator", "Lambert_Conformal_Conic", "Mercator", "Mercator_Auxiliary_Sphere", NULL
};

static CoordSys *parse_coordsys(const char *text)
{
    const char *p = text;
    Node *root = parse_node(&p);
    if (!root)
        return NULL;
    CoordSys *cs = calloc(1, sizeof(CoordSys));
    int ok = 0;
    if (strcmp(root->keyword, "GEOGCS") == 0)
    {
        ok = read_geogcs(root, cs);
    }
    else if (strcmp(root->keyword, "PROJCS") == 0)
    {
        Node *geogcs = child(root, "GEOGCS");
        Node *projection = child(root, "PROJECTION");
        Node *unit = child(root, "UNIT");
        cs->geogcs = calloc(1, sizeof(CoordSys));
        if (geogcs && projection && projection->text && unit && unit->numberCount && unit->numbers[0] > 0 &&
            read_geogcs(geogcs, cs->geogcs))
        {
            for (int i = 0; s_projections[i]; i++)
                if (strcasecmp(projection->text, s_projections[i]) == 0)
                    ok = 1;
            cs->valid = ok;
            cs->projected = 1;
            set_name(cs->name, root->text);
            set_name(cs->projection, projection->text);
            set_name(cs->unit.name, unit->text);
            cs->unit.factor = unit->numbers[0];
            cs->datum = cs->geogcs->datum;
            for (int i = 0; i < root->childCount && cs->parameterCount < 16; i++)
            {
                Node *parameter = root->children[i];
                if (strcmp(parameter->keyword, "PARAMETER") == 0 && parameter->text && parameter->numberCount)
                {
                    set_name(cs->parameterNames[cs->parameterCount], parameter->text);
                    cs->parameterValues[cs->parameterCount++] = parameter->numbers[0];
                }
            }
        }
    }
    free_node(root);
    if (!ok)
    {
        free(cs->geogcs);
        free(cs);
        return NULL;
    }
    return cs;
}

static double parameter(const CoordSys *cs, const char *name, double fallback)
{
    for (int i = 0; i < cs->parameterCount; i++)
        if (strcasecmp(cs->parameterNames[i], name) == 0)
            return cs->parameterValues[i];
    return fallback;
}

/* ---------------------------------------------------------------- coordinate systems */

CoordSys *pe_coordsys_from_string_w(const wchar16 *text)
{
    char *ascii = to_ascii(text);
    CoordSys *cs = parse_coordsys(ascii);
    free(ascii);
    return cs;
}

CoordSys *pe_coordsys_clone(const CoordSys *cs)
{
    if (!cs)
        return NULL;
    CoordSys *copy = malloc(sizeof(CoordSys));
    *copy = *cs;
    if (cs->geogcs)
    {
        copy->geogcs = malloc(sizeof(CoordSys));
        *copy->geogcs = *cs->geogcs;
    }
    return copy;
}

void pe_coordsys_del(CoordSys *cs)
{
    if (!cs)
        return;
    free(cs->geogcs);
    free(cs);
}

int pe_coordsys_p(const CoordSys *cs) { return cs && cs->valid; }
int pe_geogcs_p(const CoordSys *cs) { return cs && cs->valid && !cs->projected; }
int pe_projcs_p(const CoordSys *cs) { return cs && cs->valid && cs->projected; }
Unit *pe_geogcs_unit(CoordSys *cs) { return cs ? &cs->unit : NULL; }
Unit *pe_projcs_unit(CoordSys *cs) { return cs ? &cs->unit : NULL; }
Datum *pe_geogcs_datum(CoordSys *cs) { return cs ? &cs->datum : NULL; }
CoordSys *pe_projcs_geogcs(CoordSys *cs) { return cs && cs->projected ? cs->geogcs : cs; }
Spheroid *pe_datum_spheroid(Datum *datum) { return datum ? &datum->spheroid : NULL; }
void pe_spheroid_axis_w(const Spheroid *spheroid, double *axis) { *axis = spheroid ? spheroid->a : 0; }

/* ---------------------------------------------------------------- units */

Unit *pe_unit_new_w(const wchar16 *name, double factor)
{
    Unit *unit = calloc(1, sizeof(Unit));
    char *ascii = to_ascii(name);
    set_name(unit->name, ascii);
    free(ascii);
    unit->factor = factor;
    return unit;
}

void pe_unit_name_w(const Unit *unit, wchar16 *buffer) { copy_out(buffer, unit ? unit->name : "", NAME_MAX_CHARS); }
void pe_unit_factor_w(const Unit *unit, double *factor) { *factor = unit ? unit->factor : 0; }
int pe_unit_eq(const Unit *a, const Unit *b) { return a && b && fabs(a->factor - b->factor) <= 1e-12 * fabs(a->factor); }
int pe_unit_del(Unit *unit) { free(unit); return 1; }

/* ---------------------------------------------------------------- projections */

typedef struct { double a, e2, e; } Ellipsoid;

static Ellipsoid ellipsoid(const CoordSys *gcs)
{
    Ellipsoid el;
    el.a = gcs->datum.spheroid.a;
    double f = gcs->datum.spheroid.invf != 0 ? 1.0 / gcs->datum.spheroid.invf : 0;
    el.e2 = f * (2 - f);
    el.e = sqrt(el.e2);
    return el;
}

/* meridian arc length from the equator */
static double meridian(const Ellipsoid *el, double phi)
{
    double e2 = el->e2, e4 = e2 * e2, e6 = e4 * e2;
    return el->a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi
                    - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * sin(2 * phi)
                    + (15 * e4 / 256 + 45 * e6 / 1024) * sin(4 * phi)
                    - (35 * e6 / 3072) * sin(6 * phi));
}

static double tsfn(const Ellipsoid *el, double phi)
{
    double s = el->e * sin(phi);
    return tan(PI / 4 - phi / 2) / pow((1 - s) / (1 + s), el->e / 2);
}

static double phi_from_ts(const Ellipsoid *el, double ts)
{
    double phi = PI / 2 - 2 * atan(ts);
    for (int i = 0; i < 15; i++)
    {
        double s = el->e * sin(phi);
        double next = PI / 2 - 2 * atan(ts * pow((1 - s) / (1 + s), el->e / 2));
        if (fabs(next - phi) < 1e-12)
            return next;
        phi = next;
    }
    return phi;
}

static double msfn(const Ellipsoid *el, double phi)
{
    double s = sin(phi);
    return cos(phi) / sqrt(1 - el->e2 * s * s);
}

/* lon, lat in radians (relative to the central meridian for lon) -> x, y in meters, and back */
static void project_one(const CoordSys *cs, double lam, double phi, double *x, double *y)
{
    Ellipsoid el = ellipsoid(cs->geogcs);
    double lam0 = parameter(cs, "Central_Meridian", 0) * PI / 180;
    double fe = parameter(cs, "False_Easting", 0), fn = parameter(cs, "False_Northing", 0);
    double k0 = parameter(cs, "Scale_Factor", 1);
    double phi0 = parameter(cs, "Latitude_Of_Origin", 0) * PI / 180;
    double dl = lam - lam0;
    if (strcasecmp(cs->projection, "Transverse_Mercator") == 0)
    {
        double ep2 = el.e2 / (1 - el.e2);
        double s = sin(phi), c = cos(phi), t = tan(phi);
        double n = el.a / sqrt(1 - el.e2 * s * s);
        double T = t * t, C = ep2 * c * c, A = dl * c;
        double M = meridian(&el, phi), M0 = meridian(&el, phi0);
        *x = fe + k0 * n * (A + (1 - T + C) * A * A * A / 6 + (5 - 18 * T + T * T + 72 * C - 58 * ep2) * pow(A, 5) / 120);
        *y = fn + k0 * (M - M0 + n * t * (A * A / 2 + (5 - T + 9 * C + 4 * C * C) * pow(A, 4) / 24
                                         + (61 - 58 * T + T * T + 600 * C - 330 * ep2) * pow(A, 6) / 720));
    }
    else if (strcasecmp(cs->projection, "Lambert_Conformal_Conic") == 0)
    {
        double phi1 = parameter(cs, "Standard_Parallel_1", phi0 * 180 / PI) * PI / 180;
        double phi2 = parameter(cs, "Standard_Parallel_2", phi1 * 180 / PI) * PI / 180;
        double m1 = msfn(&el, phi1), m2 = msfn(&el, phi2);
        double t1 = tsfn(&el, phi1), t2 = tsfn(&el, phi2), t0 = tsfn(&el, phi0);
        double n = fabs(phi1 - phi2) > 1e-10 ? log(m1 / m2) / log(t1 / t2) : sin(phi1);
        double F = m1 / (n * pow(t1, n));
        double rho = el.a * F * pow(tsfn(&el, phi), n) * k0, rho0 = el.a * F * pow(t0, n) * k0;
        *x = fe + rho * sin(n * dl);
        *y = fn + rho0 - rho * cos(n * dl);
    }
    else if (strcasecmp(cs->projection, "Mercator_Auxiliary_Sphere") == 0)
    {
        *x = fe + el.a * dl;
        *y = fn + el.a * log(tan(PI / 4 + phi / 2));
    }
    else /* Mercator */
    {
        double k = msfn(&el, parameter(cs, "Standard_Parallel_1", 0) * PI / 180) * k0;
        *x = fe + el.a * k * dl;
        *y = fn - el.a * k * log(tsfn(&el, phi));
    }
}

static void unproject_one(const CoordSys *cs, double x, double y, double *lam, double *phi)
{
    Ellipsoid el = ellipsoid(cs->geogcs);
    double lam0 = parameter(cs, "Central_Meridian", 0) * PI / 180;
    double fe = parameter(cs, "False_Easting", 0), fn = parameter(cs, "False_Northing", 0);
    double k0 = parameter(cs, "Scale_Factor", 1);
    double phi0 = parameter(cs, "Latitude_Of_Origin", 0) * PI / 180;
    x -= fe;
    y -= fn;
    if (strcasecmp(cs->projection, "Transverse_Mercator") == 0)
    {
        double ep2 = el.e2 / (1 - el.e2);
        double M = meridian(&el, phi0) + y / k0;
        double mu = M / (el.a * (1 - el.e2 / 4 - 3 * el.e2 * el.e2 / 64 - 5 * pow(el.e2, 3) / 256));
        double e1 = (1 - sqrt(1 - el.e2)) / (1 + sqrt(1 - el.e2));
        double phi1 = mu + (3 * e1 / 2 - 27 * pow(e1, 3) / 32) * sin(2 * mu) + (21 * e1 * e1 / 16 - 55 * pow(e1, 4) / 32) * sin(4 * mu)
                      + (151 * pow(e1, 3) / 96) * sin(6 * mu) + (1097 * pow(e1, 4) / 512) * sin(8 * mu);
        double s = sin(phi1), c = cos(phi1), t = tan(phi1);
        double C1 = ep2 * c * c, T1 = t * t;
        double N1 = el.a / sqrt(1 - el.e2 * s * s);
        double R1 = el.a * (1 - el.e2) / pow(1 - el.e2 * s * s, 1.5);
        double D = x / (N1 * k0);
        *phi = phi1 - (N1 * t / R1) * (D * D / 2 - (5 + 3 * T1 + 10 * C1 - 4 * C1 * C1 - 9 * ep2) * pow(D, 4) / 24
                                       + (61 + 90 * T1 + 298 * C1 + 45 * T1 * T1 - 252 * ep2 - 3 * C1 * C1) * pow(D, 6) / 720);
        *lam = lam0 + (D - (1 + 2 * T1 + C1) * pow(D, 3) / 6 + (5 - 2 * C1 + 28 * T1 - 3 * C1 * C1 + 8 * ep2 + 24 * T1 * T1) * pow(D, 5) / 120) / c;
    }
    else if (strcasecmp(cs->projection, "Lambert_Conformal_Conic") == 0)
    {
        double phi1 = parameter(cs, "Standard_Parallel_1", phi0 * 180 / PI) * PI / 180;
        double phi2 = parameter(cs, "Standard_Parallel_2", phi1 * 180 / PI) * PI / 180;
        double m1 = msfn(&el, phi1), m2 = msfn(&el, phi2);
        double t1 = tsfn(&el, phi1), t2 = tsfn(&el, phi2), t0 = tsfn(&el, phi0);
        double n = fabs(phi1 - phi2) > 1e-10 ? log(m1 / m2) / log(t1 / t2) : sin(phi1);
        double F = m1 / (n * pow(t1, n));
        double rho0 = el.a * F * pow(t0, n) * k0;
        double dy = rho0 - y;
        double rho = (n < 0 ? -1 : 1) * sqrt(x * x + dy * dy);
        double theta = n < 0 ? atan2(-x, -dy) : atan2(x, dy);
        *phi = phi_from_ts(&el, pow(rho / (el.a * F * k0), 1 / n));
        *lam = lam0 + theta / n;
    }
    else if (strcasecmp(cs->projection, "Mercator_Auxiliary_Sphere") == 0)
    {
        *lam = lam0 + x / el.a;
        *phi = PI / 2 - 2 * atan(exp(-y / el.a));
    }
    else
    {
        double k = msfn(&el, parameter(cs, "Standard_Parallel_1", 0) * PI / 180) * k0;
        *lam = lam0 + x / (el.a * k);
        *phi = phi_from_ts(&el, exp(-y / (el.a * k)));
    }
}

/* coordinates: geographic units of the system's GEOGCS <-> projected units */
int pe_geog_to_proj(const CoordSys *cs, int count, double (*coords)[2])
{
    if (!pe_projcs_p(cs))
        return 0;
    for (int i = 0; i < count; i++)
    {
        double lam = (coords[i][0] + cs->geogcs->primem) * cs->geogcs->unit.factor;
        double phi = coords[i][1] * cs->geogcs->unit.factor;
        double x, y;
        project_one(cs, lam, phi, &x, &y);
        coords[i][0] = x / cs->unit.factor;
        coords[i][1] = y / cs->unit.factor;
    }
    return count;
}

int pe_proj_to_geog(const CoordSys *cs, int count, double (*coords)[2])
{
    if (!pe_projcs_p(cs))
        return 0;
    for (int i = 0; i < count; i++)
    {
        double lam, phi;
        unproject_one(cs, coords[i][0] * cs->unit.factor, coords[i][1] * cs->unit.factor, &lam, &phi);
        coords[i][0] = lam / cs->geogcs->unit.factor - cs->geogcs->primem;
        coords[i][1] = phi / cs->geogcs->unit.factor;
    }
    return count;
}

/* ---------------------------------------------------------------- geographic transformations */

Method *pe_method_new_w(const wchar16 *name)
{
    Method *method = calloc(1, sizeof(Method));
    char *ascii = to_ascii(name);
    set_name(method->name, ascii);
    free(ascii);
    return method;
}

/* fills the 16 parameter slots of the method with zero-valued parameters */
void pe_parameter_method_defaults(Method *method, Parameter **parameters)
{
    for (int i = 0; i < 16; i++)
    {
        method->parameters[i].value = 0;
        parameters[i] = &method->parameters[i];
    }
}

void pe_parameter_value_set(Parameter *parameter, double value)
{
    if (parameter)
        parameter->value = value;
}

/* parameters: dx, dy, dz (m), rx, ry, rz (arc seconds), scale (ppm), origin x, y, z (m) */
GeogTran *pe_geogtran_new_w(const wchar16 *name, const CoordSys *gcs1, const CoordSys *gcs2, const Method *method, Parameter **parameters)
{
    if (!pe_geogcs_p(gcs1) || !pe_geogcs_p(gcs2) || !method)
        return NULL;
    GeogTran *tran = calloc(1, sizeof(GeogTran));
    char *ascii = to_ascii(name);
    set_name(tran->name, ascii);
    free(ascii);
    set_name(tran->method, method->name);
    tran->gcs1 = *gcs1;
    tran->gcs2 = *gcs2;
    for (int i = 0; i < 16; i++)
        tran->p[i] = parameters && parameters[i] ? parameters[i]->value : 0;
    return tran;
}

void pe_geogtran_del(GeogTran *tran) { free(tran); }

void pe_geogtran_to_string_w(const GeogTran *tran, wchar16 *buffer)
{
    char text[1024];
    if (!tran)
    {
        copy_out(buffer, "", 1024);
        return;
    }
    snprintf(text, sizeof text,
             "GEOGTRAN[\"%s\",GEOGCS[\"%s\"],GEOGCS[\"%s\"],METHOD[\"%s\"],PARAMETER[\"X_Axis_Translation\",%.6f],"
             "PARAMETER[\"Y_Axis_Translation\",%.6f],PARAMETER[\"Z_Axis_Translation\",%.6f],PARAMETER[\"X_Axis_Rotation\",%.6f],"
             "PARAMETER[\"Y_Axis_Rotation\",%.6f],PARAMETER[\"Z_Axis_Rotation\",%.6f],PARAMETER[\"Scale_Difference\",%.6f]]",
             tran->name, tran->gcs1.name, tran->gcs2.name, tran->method,
             tran->p[0], tran->p[1], tran->p[2], tran->p[3], tran->p[4], tran->p[5], tran->p[6]);
    copy_out(buffer, text, 1024);
}

static void to_geocentric(const CoordSys *gcs, double lon, double lat, double h, double *X, double *Y, double *Z)
{
    Ellipsoid el = ellipsoid(gcs);
    double lam = (lon + gcs->primem) * gcs->unit.factor, phi = lat * gcs->unit.factor;
    double s = sin(phi);
    double n = el.a / sqrt(1 - el.e2 * s * s);
    *X = (n + h) * cos(phi) * cos(lam);
    *Y = (n + h) * cos(phi) * sin(lam);
    *Z = (n * (1 - el.e2) + h) * s;
}

static void from_geocentric(const CoordSys *gcs, double X, double Y, double Z, double *lon, double *lat, double *h)
{
    Ellipsoid el = ellipsoid(gcs);
    double p = sqrt(X * X + Y * Y);
    double phi = atan2(Z, p * (1 - el.e2)), n = el.a;
    for (int i = 0; i < 10; i++)
    {
        double s = sin(phi);
        n = el.a / sqrt(1 - el.e2 * s * s);
        phi = atan2(Z + el.e2 * n * s, p);
    }
    *h = p / cos(phi) - n;
    *lon = atan2(Y, X) / gcs->unit.factor - gcs->primem;
    *lat = phi / gcs->unit.factor;
}

/* direction 0: gcs1 -> gcs2, 1: gcs2 -> gcs1 */
int pe_geog_to_geog(const GeogTran *tran, int count, double (*coords)[2], double *elevations, int direction)
{
    if (!tran)
        return 0;
    const CoordSys *from = direction ? &tran->gcs2 : &tran->gcs1;
    const CoordSys *to = direction ? &tran->gcs1 : &tran->gcs2;
    double sign = direction ? -1 : 1;
    double arc = PI / (180 * 3600);
    int rotate = strcasecmp(tran->method, "PositionVector") == 0 || strcasecmp(tran->method, "CoordinateFrame") == 0 ||
                 strcasecmp(tran->method, "BursaWolf") == 0 || strcasecmp(tran->method, "MolodenskyBadekas") == 0;
    /* the coordinate frame convention turns the rotations the other way */
    double frame = strcasecmp(tran->method, "PositionVector") == 0 ? 1 : -1;
    int badekas = strcasecmp(tran->method, "MolodenskyBadekas") == 0;
    for (int i = 0; i < count; i++)
    {
        if (strcasecmp(tran->method, "LongitudeRotation") == 0)
        {
            double lon = (coords[i][0] * from->unit.factor + sign * tran->p[5] * PI / 180) / to->unit.factor;
            coords[i][0] = lon;
            coords[i][1] = coords[i][1] * from->unit.factor / to->unit.factor;
            continue;
        }
        double h = elevations ? elevations[i] : 0;
        double X, Y, Z;
        to_geocentric(from, coords[i][0], coords[i][1], h, &X, &Y, &Z);
        double ox = badekas ? tran->p[7] : 0, oy = badekas ? tran->p[8] : 0, oz = badekas ? tran->p[9] : 0;
        double x = X - ox, y = Y - oy, z = Z - oz;
        if (rotate)
        {
            double rx = sign * frame * tran->p[3] * arc, ry = sign * frame * tran->p[4] * arc, rz = sign * frame * tran->p[5] * arc;
            double m = 1 + sign * tran->p[6] * 1e-6;
            double nx = m * (x - rz * y + ry * z), ny = m * (rz * x + y - rx * z), nz = m * (-ry * x + rx * y + z);
            x = nx;
            y = ny;
            z = nz;
        }
        X = x + ox + sign * tran->p[0];
        Y = y + oy + sign * tran->p[1];
        Z = z + oz + sign * tran->p[2];
        double lon, lat;
        from_geocentric(to, X, Y, Z, &lon, &lat, &h);
        coords[i][0] = lon;
        coords[i][1] = lat;
        if (elevations)
            elevations[i] = h;
    }
    return count;
}
