/*
 * STAND-IN for the native terminal library dllTpvpcLatente.dll, which drives a PIN pad and talks
 * to the payment server and cannot be had here. Built as libdllTpvpcLatente.so beside the .exe, it
 * plays the PIN pad and the payment server in one process: it checks each request, authorises or
 * denies it, keeps every operation in memory for the life of the process and answers in XML.
 *
 * Settings, from the environment:
 *   TPVPC_TARJETA   card number the PIN pad reads (default: the test card of the payment screen)
 *   TPVPC_CSB       bank code once started (default 182; 2100 opens the internal tax-free screen)
 *   TPVPC_NUMSERIE  serial number of the device (default 00000001)
 *   TPVPC_VERSION   version the server offers (default 1)
 * Data beside the library: divisas.txt (numeric code;alphabetic code;rate per euro) and
 * productosTaxFree.txt (code;description;VAT type).
 *
 * Return codes: 0 done; 1 not started; 2 missing or invalid argument; 3 original, token or last
 * operation not found; 4 denied; 5 cancelled; 6 amount above what the original allows; 7 original
 * in a state that does not allow it; 8 response buffer too small; 9 asynchronous operation already
 * running, or none to cancel.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <math.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define S(x) ((x) ? (x) : "")
#define VACIO(x) (!(x) || !*(x))
#define ENTRA pthread_mutex_lock(&g_mutex); abre()

enum { OK, NO_INICIADO, ARGUMENTO, NO_ENCONTRADO, DENEGADA, CANCELADA, EXCEDE, ESTADO, BUFFER, EN_CURSO };
enum { EVN_ESPTARJETA = 1, EVN_FINTRANSACCION = 3, EVN_LECTURAOK = 4, EVN_ERRORTRANSACCION = 5 };

typedef struct { char *s; size_t n, cap; } Buf;

typedef struct {
    char tipo[24], estado[16], pedido[48], rts[24], comercio[32], terminal[16], tarjeta[24];
    char fecha[20], token[24], divisa[4], opcionPago[4], rtsOrig[24];
    char *factura, *extra;            /* extra: XML fragment added to the answer */
    long importe, devuelto, importeDivisa;
    double cambio;
} Oper;

static pthread_mutex_t g_mutex = PTHREAD_MUTEX_INITIALIZER;
static void (*g_evento)(int);
static int g_iniciado, g_recurrente, g_asinc, g_cancelar, g_hayResultado;
static char g_comercio[32], g_terminal[16], g_clave[64], g_puerto[64], g_version[32];
static Oper **g_ops;
static int g_nops, g_ultOper = -1, g_ultManual = -1, g_ultDevol = -1;
static long g_seq;
static Buf g_xml, g_resultado;
static struct { char importe[32], factura[256], tipo[24]; } g_pend;

/* ---- text ---- */

static void add(Buf *b, const char *fmt, ...)
{
    va_list ap;
    int n;
    va_start(ap, fmt);
    n = vsnprintf(NULL, 0, fmt, ap);
    va_end(ap);
    if (b->n + n + 1 > b->cap) {
        b->cap = (b->n + n + 1) * 2;
        b->s = realloc(b->s, b->cap);
    }
    va_start(ap, fmt);
    vsnprintf(b->s + b->n, n + 1, fmt, ap);
    va_end(ap);
    b->n += n;
}

static void elem(Buf *b, const char *nombre, const char *valor)
{
    add(b, "<%s>", nombre);
    for (valor = S(valor); *valor; valor++) {
        if (*valor == '<') add(b, "&lt;");
        else if (*valor == '>') add(b, "&gt;");
        else if (*valor == '&') add(b, "&amp;");
        else add(b, "%c", *valor);
    }
    add(b, "</%s>", nombre);
}

static void elemImporte(Buf *b, const char *nombre, long cents)
{
    add(b, "<%s>%s%ld.%02ld</%s>", nombre, cents < 0 ? "-" : "", labs(cents) / 100, labs(cents) % 100, nombre);
}

static void copiaCampo(char *dst, size_t tam, const char *src)
{
    snprintf(dst, tam, "%s", S(src));
}

static int copia(const char *s, char *out, int tam)
{
    if (!out || tam <= 0) return OK;
    if ((int)strlen(s) > tam - 1) {
        out[0] = 0;
        return BUFFER;
    }
    strcpy(out, s);
    return OK;
}

/* ---- answers: every exported call builds its answer in g_xml under the lock ---- */

static void abre(void)
{
    g_xml.n = 0;
    add(&g_xml, "<TPVPC_LATENTE><resultadoOperacion>");
}

static int cierra(int cod, char *out, int tam)
{
    int res;
    add(&g_xml, "<codigoResultado>%d</codigoResultado></resultadoOperacion></TPVPC_LATENTE>", cod);
    g_resultado.n = 0;
    add(&g_resultado, "%s", g_xml.s);
    g_hayResultado = 1;
    res = copia(g_xml.s, out, tam);
    pthread_mutex_unlock(&g_mutex);
    return res != OK ? res : cod;
}

static int fallo(int cod, const char *desc, char *out, int tam)
{
    elem(&g_xml, "descripcion", desc);
    return cierra(cod, out, tam);
}

static void datosOper(Oper *o)
{
    char mascara[24];
    size_t n = strlen(o->tarjeta), i;
    for (i = 0; i < n; i++) mascara[i] = (i < 6 || i + 4 >= n) ? o->tarjeta[i] : '*';
    mascara[n] = 0;
    elem(&g_xml, "tipoOperacion", o->tipo);
    elemImporte(&g_xml, "importe", o->importe);
    elem(&g_xml, "pedido", o->pedido);
    elem(&g_xml, "identificadorRTS", o->rts);
    elem(&g_xml, "comercio", o->comercio);
    elem(&g_xml, "terminal", o->terminal);
    elem(&g_xml, "factura", o->factura);
    elem(&g_xml, "tarjeta", mascara);
    elem(&g_xml, "fechaOperacion", o->fecha);
    elem(&g_xml, "estado", o->estado);
    if (*o->rtsOrig) elem(&g_xml, "rtsOriginal", o->rtsOrig);
    if (*o->token) elem(&g_xml, "tokenRecurrente", o->token);
    if (*o->opcionPago) elem(&g_xml, "opcionPago", o->opcionPago);
    if (*o->divisa) {
        elem(&g_xml, "divisa", o->divisa);
        add(&g_xml, "<tipoCambio>%.4f</tipoCambio>", o->cambio);
        elemImporte(&g_xml, "importeDivisa", o->importeDivisa);
    }
    if (o->extra) add(&g_xml, "%s", o->extra);
}

static int responde(Oper *o, char *out, int tam)
{
    datosOper(o);
    return cierra(strcmp(o->estado, "DENEGADA") ? OK : DENEGADA, out, tam);
}

/* ---- checks ---- */

/* Amount "x.xx" in cents; -1 when empty, malformed or not positive. */
static long importe(const char *s)
{
    long cents = 0;
    int decimales = -1;
    if (VACIO(s) || strlen(s) > 15) return -1;
    for (; *s; s++) {
        if (isdigit((unsigned char)*s)) {
            if (decimales >= 0 && ++decimales > 2) return -1;
            cents = cents * 10 + (*s - '0');
        } else if (*s == '.' && decimales < 0) {
            decimales = 0;
        } else {
            return -1;
        }
    }
    if (decimales == 0) return -1;
    for (decimales = decimales < 0 ? 0 : decimales; decimales < 2; decimales++) cents *= 10;
    return cents > 0 ? cents : -1;
}

static int soloDigitos(const char *s, size_t min, size_t max)
{
    size_t n = strlen(S(s)), i;
    for (i = 0; i < n; i++) if (!isdigit((unsigned char)s[i])) return 0;
    return n >= min && n <= max;
}

static int luhn(const char *t)
{
    int suma = 0, doble = 0, i, d;
    if (!soloDigitos(t, 12, 19)) return 0;
    for (i = (int)strlen(t) - 1; i >= 0; i--, doble = !doble) {
        d = t[i] - '0';
        if (doble && (d *= 2) > 9) d -= 9;
        suma += d;
    }
    return suma % 10 == 0;
}

static struct tm ahora(void)
{
    time_t t = time(NULL);
    struct tm tm;
    localtime_r(&t, &tm);
    return tm;
}

/* Expiry YYMM: 1 valid, 0 past, -1 malformed. */
static int caducidad(const char *c)
{
    struct tm tm = ahora();
    int aamm;
    if (!soloDigitos(c, 4, 4) || atoi(c + 2) < 1 || atoi(c + 2) > 12) return -1;
    aamm = atoi(c);
    return aamm >= (tm.tm_year % 100) * 100 + tm.tm_mon + 1;
}

static int fechaValida(const char *f)
{
    int mes, dia;
    if (!soloDigitos(f, 8, 8)) return 0;
    mes = atoi(f + 4) / 100;
    dia = atoi(f + 6);
    return mes >= 1 && mes <= 12 && dia >= 1 && dia <= 31;
}

static int tipoPago(const char *tipo)
{
    return !strcmp(S(tipo), "PAGO") || !strcmp(S(tipo), "PREAUTORIZACION") || !strcmp(S(tipo), "ANTICIPO_PAGO");
}

static int esDevolucion(const Oper *o)
{
    return !strcmp(o->tipo, "DEVOLUCION") || !strcmp(o->tipo, "ANULACION") || !strcmp(o->tipo, "TAXFREE");
}

static int pagoAprobado(const Oper *o)
{
    return (!strcmp(o->tipo, "PAGO") || !strcmp(o->tipo, "ANTICIPO_PAGO") || !strcmp(o->tipo, "CONFIRMACION"))
           && !strcmp(o->estado, "AUTORIZADA");
}

static int preautViva(const Oper *o)
{
    return !strcmp(o->tipo, "PREAUTORIZACION") && !strcmp(o->estado, "AUTORIZADA");
}

static const char *entorno(const char *nombre, const char *defecto)
{
    const char *v = getenv(nombre);
    return VACIO(v) ? defecto : v;
}

static const char *tarjetaPinPad(void)
{
    return entorno("TPVPC_TARJETA", "4548810000000003");
}

/* ---- data files beside the library: "campo;campo;campo" lines ---- */

static int leeFichero(const char *nombre, char campos[][3][64], int max)
{
    Dl_info info;
    char ruta[1024], linea[256], *p;
    FILE *f;
    int n = 0, i;
    if (!dladdr((void *)leeFichero, &info) || !info.dli_fname) return 0;
    snprintf(ruta, sizeof ruta, "%s", info.dli_fname);
    p = strrchr(ruta, '/');
    snprintf(p ? p + 1 : ruta, sizeof ruta - (p ? p + 1 - ruta : 0), "%s", nombre);
    if (!(f = fopen(ruta, "r"))) return 0;
    while (n < max && fgets(linea, sizeof linea, f)) {
        linea[strcspn(linea, "\r\n")] = 0;
        for (i = 0, p = strtok(linea, ";"); i < 3 && p; i++, p = strtok(NULL, ";")) copiaCampo(campos[n][i], 64, p);
        if (i == 3) n++;
    }
    fclose(f);
    return n;
}

typedef struct { char alfa[4]; double cambio; } Divisa;

/* Currency by numeric or alphabetic code, from divisas.txt: 1 if known. */
static int buscaDivisa(const char *cod, Divisa *d)
{
    char divisas[32][3][64];
    int n = leeFichero("divisas.txt", divisas, 32), i;
    for (i = 0; !VACIO(cod) && i < n; i++) {
        if (!strcmp(divisas[i][0], cod) || !strcasecmp(divisas[i][1], cod)) {
            copiaCampo(d->alfa, sizeof d->alfa, divisas[i][1]);
            d->cambio = atof(divisas[i][2]);
            return 1;
        }
    }
    return 0;
}

/* ---- operations ---- */

static Oper *nuevaOper(const char *tipo, long cents, const char *tarjeta, const char *factura, const char *pedido)
{
    struct tm tm = ahora();
    char marca[16];
    Oper *o = calloc(1, sizeof *o);
    g_ops = realloc(g_ops, (g_nops + 1) * sizeof *g_ops);
    g_ultOper = g_nops;
    g_ops[g_nops++] = o;
    g_seq++;
    copiaCampo(o->tipo, sizeof o->tipo, tipo);
    copiaCampo(o->estado, sizeof o->estado, "AUTORIZADA");
    copiaCampo(o->tarjeta, sizeof o->tarjeta, tarjeta);
    copiaCampo(o->comercio, sizeof o->comercio, g_comercio);
    copiaCampo(o->terminal, sizeof o->terminal, g_terminal);
    o->factura = strdup(S(factura));
    o->importe = cents;
    strftime(o->fecha, sizeof o->fecha, "%Y-%m-%d %H:%M:%S", &tm);
    strftime(marca, sizeof marca, "%Y%m%d%H%M%S", &tm);
    snprintf(o->rts, sizeof o->rts, "%s%06ld", marca, g_seq % 1000000);
    if (VACIO(pedido)) snprintf(o->pedido, sizeof o->pedido, "%06ld%06ld", (long)(time(NULL) % 1000000), g_seq % 1000000);
    else copiaCampo(o->pedido, sizeof o->pedido, pedido);
    return o;
}

/* The operation's day as AAAAMMDD. */
static void diaOper(const Oper *o, char dia[9])
{
    snprintf(dia, 9, "%.4s%.2s%.2s", o->fecha, o->fecha + 5, o->fecha + 8);
}

static Oper *ultima(int indice)
{
    return indice >= 0 ? g_ops[indice] : NULL;
}

static Oper *buscaOper(const char *pedido, const char *rts, const char *terminal)
{
    int i;
    for (i = g_nops - 1; i >= 0; i--)
        if (!strcmp(g_ops[i]->pedido, pedido) && !strcmp(g_ops[i]->rts, rts)
            && (!terminal || atoi(g_ops[i]->terminal) == atoi(terminal)))
            return g_ops[i];
    return NULL;
}

static const char *tokenDeTarjeta(const char *tarjeta)
{
    int i;
    for (i = g_nops - 1; i >= 0; i--)
        if (*g_ops[i]->token && !strcmp(g_ops[i]->tarjeta, tarjeta)) return g_ops[i]->token;
    return NULL;
}

/* A payment with a card: denied when the card fails the Luhn check. */
static Oper *autoriza(const char *tipo, long cents, const char *tarjeta, const char *factura)
{
    Oper *o = nuevaOper(tipo, cents, tarjeta, factura, NULL);
    if (!luhn(tarjeta)) copiaCampo(o->estado, sizeof o->estado, "DENEGADA");
    else if (g_recurrente)
        snprintf(o->token, sizeof o->token, "TK%08ld%06ld", (long)(time(NULL) % 100000000), g_seq % 1000000);
    return o;
}

static int convierte(Oper *o, const Divisa *d, char *out, int tam)
{
    if (!o) return fallo(NO_ENCONTRADO, "No hay operación que convertir", out, tam);
    copiaCampo(o->divisa, sizeof o->divisa, d->alfa);
    o->cambio = d->cambio;
    o->importeDivisa = llround(o->importe * o->cambio);
    return responde(o, out, tam);
}

/* The last operation of a kind (indice into the operations) converted into the currency. */
static int convierteUltima(int indice, const char *cod, char *out, int tam)
{
    Divisa d;
    if (!buscaDivisa(cod, &d)) return fallo(ARGUMENTO, "Divisa desconocida", out, tam);
    return convierte(ultima(indice), &d, out, tam);
}

static int pagoPinPad(const char *imp, const char *factura, const char *tipo, char *out, int tam)
{
    long cents = importe(imp);
    if (cents < 0 || !tipoPago(tipo)) return fallo(ARGUMENTO, "Importe o tipo de operación no válido", out, tam);
    return responde(autoriza(tipo, cents, tarjetaPinPad(), factura), out, tam);
}

/* A refund of cents on the original o; the caller has found o. */
static int devuelve(Oper *o, long cents, const char *tarjeta, const char *factura, const char *pedido, char *out, int tam)
{
    Oper *d;
    if (!pagoAprobado(o)) return fallo(ESTADO, "La operación original no admite devolución", out, tam);
    if (cents > o->importe - o->devuelto) return fallo(EXCEDE, "Importe superior al disponible", out, tam);
    d = nuevaOper("DEVOLUCION", cents, tarjeta, factura, pedido);
    copiaCampo(d->rtsOrig, sizeof d->rtsOrig, o->rts);
    if (strcmp(tarjeta, o->tarjeta)) {
        copiaCampo(d->estado, sizeof d->estado, "DENEGADA");
        g_ultDevol = -1;
    } else {
        o->devuelto += cents;
        g_ultDevol = g_ultOper;
    }
    return responde(d, out, tam);
}

static int devSinOrig(const char *tarjeta, int vigente, long cents, const char *factura, char *out, int tam)
{
    Oper *d = nuevaOper("DEVOLUCION", cents, tarjeta, factura, NULL);
    g_ultDevol = vigente && luhn(tarjeta) ? g_ultOper : -1;
    if (g_ultDevol < 0) copiaCampo(d->estado, sizeof d->estado, "DENEGADA");
    return responde(d, out, tam);
}

/* ---- library ---- */

int fnDLLFuncionEvento(void (*callback)(int))
{
    g_evento = callback;
    return OK;
}

static void evento(int id)
{
    void (*cb)(int) = g_evento;
    if (cb) cb(id);
}

int fnDllIniTpvpcLatente(const char *comercio, const char *terminal, const char *clave, const char *puerto, const char *version)
{
    ENTRA;
    elem(&g_xml, "tipoOperacion", "INICIALIZACION");
    if (VACIO(comercio) || VACIO(terminal) || VACIO(clave)) return fallo(ARGUMENTO, "Faltan datos del comercio", NULL, 0);
    copiaCampo(g_comercio, sizeof g_comercio, comercio);
    copiaCampo(g_terminal, sizeof g_terminal, terminal);
    copiaCampo(g_clave, sizeof g_clave, clave);
    copiaCampo(g_puerto, sizeof g_puerto, puerto);
    copiaCampo(g_version, sizeof g_version, version);
    g_iniciado = 1;
    return cierra(OK, NULL, 0);
}

int fnDllParaTpvpcLatente(void)
{
    ENTRA;
    g_iniciado = 0;
    elem(&g_xml, "tipoOperacion", "PARADA");
    return cierra(OK, NULL, 0);
}

int fnDllGetCSB(void)
{
    return g_iniciado ? atoi(entorno("TPVPC_CSB", "182")) : -1;
}

int fnDllGetNumSerieFisico(char *out, int tam)
{
    copia(g_iniciado ? entorno("TPVPC_NUMSERIE", "00000001") : "", out, tam);
    return g_iniciado ? OK : NO_INICIADO;
}

int fnDllGetNumSerieLogico(char *out, int tam)
{
    char serie[64] = "";
    if (g_iniciado) snprintf(serie, sizeof serie, "%s-%03d", g_comercio, atoi(g_terminal));
    copia(serie, out, tam);
    return g_iniciado ? OK : NO_INICIADO;
}

int fnValidaReqActualizacion(char *out, int tam)
{
    const char *ofrecida = entorno("TPVPC_VERSION", "1");
    ENTRA;
    elem(&g_xml, "tipoOperacion", "ACTUALIZACION");
    if (!g_iniciado) return fallo(NO_INICIADO, "TPVPC Latente no inicializado", out, tam);
    elem(&g_xml, "versionActual", g_version);
    elem(&g_xml, "versionDisponible", ofrecida);
    elem(&g_xml, "actualizacionDisponible", strverscmp(ofrecida, g_version) > 0 ? "S" : "N");
    return cierra(OK, out, tam);
}

int fnDllGetResultOper(char *out, int tam)
{
    int res;
    pthread_mutex_lock(&g_mutex);
    if (g_hayResultado) {
        res = copia(g_resultado.s, out, tam);
    } else {
        copia("", out, tam);
        res = NO_ENCONTRADO;
    }
    pthread_mutex_unlock(&g_mutex);
    return res;
}

#define INICIADO(out, tam) if (!g_iniciado) return fallo(NO_INICIADO, "TPVPC Latente no inicializado", out, tam)

/* ---- payments ---- */

int fnDllOperPinPadAFT(const char *imp, const char *factura, const char *tipo, const char *datosAFT, char *out, int tam)
{
    long cents = importe(imp);
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || !tipoPago(tipo)) return fallo(ARGUMENTO, "Importe o tipo de operación no válido", out, tam);
    o = autoriza(tipo, cents, tarjetaPinPad(), factura);
    if (!VACIO(datosAFT)) {
        Buf b = { 0 };
        elem(&b, "datosAFT", datosAFT);
        o->extra = b.s;
    }
    return responde(o, out, tam);
}

int fnDllOperManualExt(const char *tarjeta, const char *cad, const char *cvc2, const char *imp, const char *factura,
                       const char *tipo, char *out, int tam)
{
    long cents = importe(imp);
    int vigente = caducidad(cad);
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || !tipoPago(tipo) || VACIO(tarjeta) || vigente < 0)
        return fallo(ARGUMENTO, "Importe, tipo, tarjeta o caducidad no válidos", out, tam);
    o = autoriza(tipo, cents, tarjeta, factura);
    if (!vigente || !soloDigitos(cvc2, 3, 4)) copiaCampo(o->estado, sizeof o->estado, "DENEGADA");
    if (!strcmp(o->estado, "AUTORIZADA")) g_ultManual = g_ultOper;
    else { g_ultManual = -1; o->token[0] = 0; }
    return responde(o, out, tam);
}

void fnDllActivaRecurrente(void)
{
    g_recurrente = 1;
}

void fnDllDesActivaRecurrente(void)
{
    g_recurrente = 0;
}

int fnDllOperRecurrente(const char *token, const char *imp, const char *factura, char *out, int tam)
{
    long cents = importe(imp);
    int i;
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || VACIO(token)) return fallo(ARGUMENTO, "Importe o token no válido", out, tam);
    for (i = g_nops - 1; i >= 0 && strcmp(g_ops[i]->token, token); i--) {}
    if (i < 0) return fallo(NO_ENCONTRADO, "Token desconocido", out, tam);
    o = autoriza("PAGO", cents, g_ops[i]->tarjeta, factura);
    if (!strcmp(o->estado, "AUTORIZADA")) g_ultManual = g_ultOper;
    return responde(o, out, tam);
}

int fnDllLecturaToken(char *out, int tam)
{
    const char *token;
    ENTRA;
    INICIADO(out, tam);
    elem(&g_xml, "tipoOperacion", "LECTURA_TOKEN");
    if (!(token = tokenDeTarjeta(tarjetaPinPad()))) return fallo(NO_ENCONTRADO, "La tarjeta no tiene token", out, tam);
    elem(&g_xml, "tokenRecurrente", token);
    return cierra(OK, out, tam);
}

int fnDllLecturaPrivada(char *out, int tam)
{
    ENTRA;
    INICIADO(out, tam);
    elem(&g_xml, "tipoOperacion", "LECTURA_PRIVADA");
    elem(&g_xml, "tarjeta", tarjetaPinPad());
    return cierra(OK, out, tam);
}

static void *hiloPago(void *arg)
{
    int i, res;
    (void)arg;
    evento(EVN_ESPTARJETA);
    for (i = 0; i < 20 && !g_cancelar; i++) usleep(100000);
    if (!g_cancelar) evento(EVN_LECTURAOK);
    ENTRA;
    if (g_cancelar) {
        elem(&g_xml, "tipoOperacion", g_pend.tipo);
        res = fallo(CANCELADA, "Operación cancelada", NULL, 0);
    } else {
        res = pagoPinPad(g_pend.importe, g_pend.factura, g_pend.tipo, NULL, 0);
    }
    pthread_mutex_lock(&g_mutex);
    g_asinc = 0;
    pthread_mutex_unlock(&g_mutex);
    evento(res == OK ? EVN_FINTRANSACCION : EVN_ERRORTRANSACCION);
    return NULL;
}

int fnDllOperPinPadExt(const char *imp, const char *factura, const char *tipo)
{
    pthread_t hilo;
    ENTRA;
    INICIADO(NULL, 0);
    if (g_asinc) return fallo(EN_CURSO, "Ya hay una operación en curso", NULL, 0);
    if (importe(imp) < 0 || !tipoPago(tipo)) return fallo(ARGUMENTO, "Importe o tipo de operación no válido", NULL, 0);
    copiaCampo(g_pend.importe, sizeof g_pend.importe, imp);
    copiaCampo(g_pend.factura, sizeof g_pend.factura, factura);
    copiaCampo(g_pend.tipo, sizeof g_pend.tipo, tipo);
    g_asinc = 1;
    g_cancelar = 0;
    pthread_create(&hilo, NULL, hiloPago, NULL);
    pthread_detach(hilo);
    elem(&g_xml, "tipoOperacion", tipo);
    elem(&g_xml, "estado", "EN_CURSO");
    return cierra(OK, NULL, 0);
}

int fnDllCancelaOperPinPad(void)
{
    ENTRA;
    if (!g_asinc) return fallo(EN_CURSO, "No hay operación en curso", NULL, 0);
    g_cancelar = 1;
    elem(&g_xml, "tipoOperacion", "CANCELACION");
    return cierra(OK, NULL, 0);
}

int fnDllOperPinPadDCC(const char *imp, const char *factura, const char *tipo, const char *divisa, char *out, int tam)
{
    Divisa d;
    long cents = importe(imp);
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || !tipoPago(tipo) || !buscaDivisa(divisa, &d))
        return fallo(ARGUMENTO, "Importe, tipo o divisa no válidos", out, tam);
    o = autoriza(tipo, cents, tarjetaPinPad(), factura);
    if (strcmp(o->estado, "AUTORIZADA")) return responde(o, out, tam);
    return convierte(o, &d, out, tam);
}

int fnDllOperManualDCC(const char *divisa, char *out, int tam)
{
    ENTRA;
    INICIADO(out, tam);
    return convierteUltima(g_ultManual, divisa, out, tam);
}

int fnDLLContPeticionOperacion(int continuar, char *out, int tam)
{
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (!(o = ultima(g_ultOper))) return fallo(NO_ENCONTRADO, "No hay operación", out, tam);
    if (!continuar) copiaCampo(o->estado, sizeof o->estado, "CANCELADA");
    datosOper(o);
    return cierra(OK, out, tam);
}

int fnDLLTrataOpcionesPago(const char *opcion, char *out, int tam)
{
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (strcmp(S(opcion), "1") && strcmp(S(opcion), "2")) return fallo(ARGUMENTO, "Opción de pago desconocida", out, tam);
    if (!(o = ultima(g_ultOper))) return fallo(NO_ENCONTRADO, "No hay operación", out, tam);
    copiaCampo(o->opcionPago, sizeof o->opcionPago, opcion);
    return responde(o, out, tam);
}

/* ---- accounting on an original operation ---- */

int fnDllOperComContableTerminal(const char *terminal, const char *pedido, const char *rts, const char *imp,
                                 const char *factura, const char *tipo, char *out, int tam)
{
    long cents = importe(imp);
    Oper *o, *c;
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || VACIO(pedido) || VACIO(rts) || (strcmp(S(tipo), "DEVOLUCION") && strcmp(S(tipo), "CONFIRMACION")))
        return fallo(ARGUMENTO, "Datos de la operación no válidos", out, tam);
    if (!(o = buscaOper(pedido, rts, S(terminal)))) return fallo(NO_ENCONTRADO, "Operación original no encontrada", out, tam);
    if (!strcmp(tipo, "DEVOLUCION")) return devuelve(o, cents, o->tarjeta, factura, pedido, out, tam);
    if (!preautViva(o)) return fallo(ESTADO, "La operación original no es una preautorización viva", out, tam);
    if (cents > o->importe) return fallo(EXCEDE, "Importe superior al preautorizado", out, tam);
    copiaCampo(o->estado, sizeof o->estado, "CONFIRMADA");
    c = nuevaOper("CONFIRMACION", cents, o->tarjeta, factura, pedido);
    copiaCampo(c->rtsOrig, sizeof c->rtsOrig, o->rts);
    return responde(c, out, tam);
}

int fnDllOperComContableDCC(const char *divisa, char *out, int tam)
{
    ENTRA;
    INICIADO(out, tam);
    return convierteUltima(g_ultDevol, divisa, out, tam);
}

int fnDllOperAnulPreaut(const char *pedido, const char *rts, const char *factura, char *out, int tam)
{
    Oper *o, *a;
    ENTRA;
    INICIADO(out, tam);
    if (VACIO(pedido) || VACIO(rts)) return fallo(ARGUMENTO, "Faltan pedido o RTS", out, tam);
    if (!(o = buscaOper(pedido, rts, NULL))) return fallo(NO_ENCONTRADO, "Operación original no encontrada", out, tam);
    if (!preautViva(o)) return fallo(ESTADO, "La operación original no es una preautorización viva", out, tam);
    copiaCampo(o->estado, sizeof o->estado, "ANULADA");
    a = nuevaOper("ANULACION", o->importe, o->tarjeta, factura, pedido);
    copiaCampo(a->rtsOrig, sizeof a->rtsOrig, o->rts);
    return responde(a, out, tam);
}

int fnDllOperReempPreaut(const char *pedido, const char *rts, const char *imp, const char *factura, char *out, int tam)
{
    long cents = importe(imp);
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || VACIO(pedido) || VACIO(rts)) return fallo(ARGUMENTO, "Datos de la operación no válidos", out, tam);
    if (!(o = buscaOper(pedido, rts, NULL))) return fallo(NO_ENCONTRADO, "Operación original no encontrada", out, tam);
    if (!preautViva(o)) return fallo(ESTADO, "La operación original no es una preautorización viva", out, tam);
    o->importe = cents;
    free(o->factura);
    o->factura = strdup(S(factura));
    return responde(o, out, tam);
}

/* Refund of the original after the PIN pad reads the card (the forms' argument order). */
static int devolucionConLectura(const char *referencia, const char *imp, const char *factura, const char *pedido,
                                const char *rts, char *out, int tam)
{
    long cents = importe(imp);
    Oper *o;
    if (cents < 0 || VACIO(pedido) || VACIO(rts)) return fallo(ARGUMENTO, "Datos de la operación no válidos", out, tam);
    if (!(o = buscaOper(pedido, rts, NULL))) return fallo(NO_ENCONTRADO, "Operación original no encontrada", out, tam);
    return devuelve(o, cents, tarjetaPinPad(), factura, referencia, out, tam);
}

int fnDllComContableTrjExt(const char *referencia, const char *imp, const char *factura, const char *pedido,
                           const char *rts, char *out, int tam)
{
    ENTRA;
    INICIADO(out, tam);
    return devolucionConLectura(referencia, imp, factura, pedido, rts, out, tam);
}

int fnDllComContableTrjDCC(const char *divisa, const char *referencia, const char *imp, const char *factura,
                           const char *pedido, const char *rts, char *out, int tam)
{
    Divisa d;
    int res;
    ENTRA;
    INICIADO(out, tam);
    if (!buscaDivisa(divisa, &d)) return fallo(ARGUMENTO, "Divisa desconocida", out, tam);
    if ((res = devolucionConLectura(referencia, imp, factura, pedido, rts, out, tam)) != OK) return res;
    ENTRA;
    return convierte(ultima(g_ultDevol), &d, out, tam);
}

int fnDllOperPagoTjtArchivo(const char *pedido, const char *rts, const char *factura, char *out, int tam)
{
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    if (VACIO(pedido) || VACIO(rts)) return fallo(ARGUMENTO, "Faltan pedido o RTS", out, tam);
    if (!(o = buscaOper(pedido, rts, NULL))) return fallo(NO_ENCONTRADO, "Operación original no encontrada", out, tam);
    return responde(autoriza("PAGO", o->importe, o->tarjeta, factura), out, tam);
}

/* ---- refunds without an original ---- */

int fnDllOperDevSinOrig(const char *tarjeta, const char *cad, const char *imp, const char *factura, char *out, int tam)
{
    long cents = importe(imp);
    int vigente = caducidad(cad);
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0 || VACIO(tarjeta) || vigente < 0) return fallo(ARGUMENTO, "Importe, tarjeta o caducidad no válidos", out, tam);
    return devSinOrig(tarjeta, vigente, cents, factura, out, tam);
}

int fnDllDevSinOrigTrj(const char *imp, const char *factura, char *out, int tam)
{
    long cents = importe(imp);
    ENTRA;
    INICIADO(out, tam);
    if (cents < 0) return fallo(ARGUMENTO, "Importe no válido", out, tam);
    return devSinOrig(tarjetaPinPad(), 1, cents, factura, out, tam);
}

int fnDllOperDevSinOrigDCC(const char *divisa, char *out, int tam)
{
    return fnDllOperComContableDCC(divisa, out, tam);
}

int fnDllDevSinOrigTrjDCC(const char *divisa, char *out, int tam)
{
    return fnDllOperComContableDCC(divisa, out, tam);
}

/* ---- queries ---- */

int fnDllOperConsulta(const char *pedido, const char *rts, const char *factura, const char *fechaIni, const char *fechaFin,
                      const char *tipo, const char *resultado, const char *pagina, char *out, int tam)
{
    int t = VACIO(tipo) ? 3 : atoi(tipo), r = VACIO(resultado) ? 3 : atoi(resultado);
    int p = VACIO(pagina) ? 1 : atoi(pagina), total = 0, i;
    char dia[9];
    Oper *o;
    ENTRA;
    INICIADO(out, tam);
    elem(&g_xml, "tipoOperacion", "CONSULTA");
    if ((!VACIO(fechaIni) && !fechaValida(fechaIni)) || (!VACIO(fechaFin) && !fechaValida(fechaFin))
        || (!VACIO(tipo) && !soloDigitos(tipo, 1, 1)) || t < 1 || t > 3
        || (!VACIO(resultado) && !soloDigitos(resultado, 1, 1)) || r < 0 || r > 3
        || (!VACIO(pagina) && !soloDigitos(pagina, 1, 6)) || p < 1)
        return fallo(ARGUMENTO, "Filtros de la consulta no válidos", out, tam);
    for (i = 0; i < g_nops; i++) {
        o = g_ops[i];
        diaOper(o, dia);
        if ((!VACIO(pedido) && strcmp(pedido, o->pedido)) || (!VACIO(rts) && strcmp(rts, o->rts))
            || (!VACIO(factura) && strcmp(factura, o->factura))
            || (!VACIO(fechaIni) && strcmp(dia, fechaIni) < 0) || (!VACIO(fechaFin) && strcmp(dia, fechaFin) > 0)
            || (t == 1 && esDevolucion(o)) || (t == 2 && !esDevolucion(o))
            || (r == 0 && strcmp(o->estado, "AUTORIZADA") && strcmp(o->estado, "CONFIRMADA"))
            || (r == 1 && strcmp(o->estado, "ANULADA")) || (r == 2 && strcmp(o->estado, "DENEGADA")))
            continue;
        if (total++ / 10 + 1 != p) continue;
        add(&g_xml, "<operacion>");
        datosOper(o);
        add(&g_xml, "</operacion>");
    }
    add(&g_xml, "<numOperaciones>%d</numOperaciones><numPaginas>%d</numPaginas><pagina>%d</pagina>",
        total, (total + 9) / 10, p);
    return cierra(OK, out, tam);
}

/* Count and sum of the day's approved payments and refunds; marca '4' Visa, '5' Mastercard, 'O' others. */
static void totales(const char *nombre, const char *fecha, char marca)
{
    long pagos = 0, devol = 0;
    int nPagos = 0, nDevol = 0, i;
    char dia[9];
    Oper *o;
    for (i = 0; i < g_nops; i++) {
        o = g_ops[i];
        diaOper(o, dia);
        if (strcmp(dia, fecha) || strcmp(o->estado, "AUTORIZADA")) continue;
        if (marca == 'O' ? (o->tarjeta[0] == '4' || o->tarjeta[0] == '5') : (marca && o->tarjeta[0] != marca)) continue;
        if (pagoAprobado(o)) {
            nPagos++;
            pagos += o->importe;
        } else if (!strcmp(o->tipo, "DEVOLUCION")) {
            nDevol++;
            devol += o->importe;
        }
    }
    add(&g_xml, "<%s><numPagos>%d</numPagos>", nombre, nPagos);
    elemImporte(&g_xml, "importePagos", pagos);
    add(&g_xml, "<numDevoluciones>%d</numDevoluciones>", nDevol);
    elemImporte(&g_xml, "importeDevoluciones", devol);
    elemImporte(&g_xml, "neto", pagos - devol);
    add(&g_xml, "</%s>", nombre);
}

int fnDllOperTotales(const char *fecha, const char *desgloseVM, const char *desgloseMarcas, char *out, int tam)
{
    ENTRA;
    INICIADO(out, tam);
    elem(&g_xml, "tipoOperacion", "TOTALES");
    if (!fechaValida(fecha) || (!VACIO(desgloseVM) && strcmp(desgloseVM, "0") && strcmp(desgloseVM, "1"))
        || (!VACIO(desgloseMarcas) && strcmp(desgloseMarcas, "0") && strcmp(desgloseMarcas, "1")))
        return fallo(ARGUMENTO, "Fecha o desglose no válidos", out, tam);
    elem(&g_xml, "fecha", fecha);
    totales("totales", fecha, 0);
    if (!strcmp(S(desgloseVM), "1")) {
        totales("totalesVisa", fecha, '4');
        totales("totalesMastercard", fecha, '5');
    }
    if (!strcmp(S(desgloseMarcas), "1")) totales("totalesOtrasMarcas", fecha, 'O');
    return cierra(OK, out, tam);
}

/* ---- tax free ---- */

int fnDLLConsultaProductosTaxFree(char *out, int tam)
{
    char productos[64][3][64];
    int n, i;
    ENTRA;
    INICIADO(out, tam);
    n = leeFichero("productosTaxFree.txt", productos, 64);
    elem(&g_xml, "tipoOperacion", "PRODUCTOS_TAXFREE");
    for (i = 0; i < n; i++) {
        add(&g_xml, "<producto>");
        elem(&g_xml, "codProducto", productos[i][0]);
        elem(&g_xml, "descProducto", productos[i][1]);
        elem(&g_xml, "tipoIVA", productos[i][2]);
        add(&g_xml, "</producto>");
    }
    return cierra(OK, out, tam);
}

/* One row: 0 if added to filas, else the error code. */
static int filaTaxFree(Buf *filas, long *suma, long *devolucion, const char *cod, const char *desc, const char *cant,
                       const char *iva, const char *imp)
{
    long cents = importe(imp);
    char *fin;
    double tipo = strtod(S(iva), &fin);
    if (cents < 0 || VACIO(iva) || *fin || tipo < 0 || tipo > 100 || (!VACIO(cant) && (!soloDigitos(cant, 1, 6) || !atoi(cant))))
        return ARGUMENTO;
    add(filas, "<producto>");
    elem(filas, "codProducto", cod);
    elem(filas, "descProducto", desc);
    elem(filas, "tipoIVA", iva);
    elem(filas, "cantidad", VACIO(cant) ? "1" : cant);
    elemImporte(filas, "importe", cents);
    elemImporte(filas, "devolucionIVA", llround(cents * tipo / (100.0 + tipo)));
    add(filas, "</producto>");
    *suma += cents;
    *devolucion += llround(cents * tipo / (100.0 + tipo));
    return OK;
}

static int operTaxFree(Buf *filas, int res, long suma, long devolucion, const char *pais, const char *imp, const char *rts,
                       char *out, int tam)
{
    long total = importe(imp);
    Oper *o;
    int i;
    if (res != OK || total < 0 || !suma || (pais && !*pais)) {
        free(filas->s);
        return fallo(ARGUMENTO, "Datos de la operación TaxFree no válidos", out, tam);
    }
    if (suma > total) {
        free(filas->s);
        return fallo(EXCEDE, "Los productos superan el importe", out, tam);
    }
    for (i = 0; !VACIO(rts) && i < g_nops && strcmp(g_ops[i]->rts, rts); i++) {}
    if (!VACIO(rts) && i == g_nops) {
        free(filas->s);
        return fallo(NO_ENCONTRADO, "Operación original no encontrada", out, tam);
    }
    o = nuevaOper("TAXFREE", devolucion, "", "", NULL);
    copiaCampo(o->rtsOrig, sizeof o->rtsOrig, rts);
    if (pais) elem(filas, "pais", pais);
    elemImporte(filas, "importeOperacion", total);
    elemImporte(filas, "devolucionTotal", devolucion);
    o->extra = filas->s;
    return responde(o, out, tam);
}

int fnDLLOperTaxFree(const char *cod1, const char *cant1, const char *imp1, const char *cod2, const char *cant2,
                     const char *imp2, const char *cod3, const char *cant3, const char *imp3, const char *imp,
                     const char *rts, char *out, int tam)
{
    const char *filas[3][3] = { { cod1, cant1, imp1 }, { cod2, cant2, imp2 }, { cod3, cant3, imp3 } };
    char productos[64][3][64];
    int n, i, j, res = OK;
    long suma = 0, devolucion = 0;
    Buf b = { 0 };
    ENTRA;
    INICIADO(out, tam);
    n = leeFichero("productosTaxFree.txt", productos, 64);
    add(&b, "");
    for (i = 0; i < 3 && res == OK; i++) {
        if (VACIO(filas[i][0])) continue;
        for (j = 0; j < n && strcmp(productos[j][0], filas[i][0]); j++) {}
        res = j == n ? ARGUMENTO
                     : filaTaxFree(&b, &suma, &devolucion, filas[i][0], productos[j][1], filas[i][1], productos[j][2], filas[i][2]);
    }
    return operTaxFree(&b, res, suma, devolucion, NULL, imp, rts, out, tam);
}

int fnDLLOperTaxFreeInterno(const char *cant, const char *pais, const char *imp, const char *rts, char *out, int tam)
{
    char productos[64][3][64], iva[64] = "0";
    int n, i, res;
    long suma = 0, devolucion = 0;
    Buf b = { 0 };
    ENTRA;
    INICIADO(out, tam);
    n = leeFichero("productosTaxFree.txt", productos, 64);
    for (i = 0; i < n; i++)
        if (atof(productos[i][2]) > atof(iva)) copiaCampo(iva, sizeof iva, productos[i][2]);
    add(&b, "");
    res = filaTaxFree(&b, &suma, &devolucion, "", "", cant, iva, imp);
    return operTaxFree(&b, res, suma, devolucion, S(pais), imp, rts, out, tam);
}

int fnDLLOperTaxFreeMultiIVA(const char *desc1, const char *cant1, const char *iva1, const char *imp1,
                             const char *desc2, const char *cant2, const char *iva2, const char *imp2,
                             const char *desc3, const char *cant3, const char *iva3, const char *imp3,
                             const char *pais, const char *imp, const char *rts, char *out, int tam)
{
    const char *filas[3][4] = { { desc1, cant1, iva1, imp1 }, { desc2, cant2, iva2, imp2 }, { desc3, cant3, iva3, imp3 } };
    int i, res = OK;
    long suma = 0, devolucion = 0;
    Buf b = { 0 };
    ENTRA;
    INICIADO(out, tam);
    add(&b, "");
    for (i = 0; i < 3 && res == OK; i++)
        if (!VACIO(filas[i][0]))
            res = filaTaxFree(&b, &suma, &devolucion, "", filas[i][0], filas[i][1], filas[i][2], filas[i][3]);
    return operTaxFree(&b, res, suma, devolucion, S(pais), imp, rts, out, tam);
}
