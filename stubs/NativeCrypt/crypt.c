/* Stand-in for the native Crypt library (Crypt.dll) that BRISANEX.Base's CryptHelper loads through
 * LoadLibrary/GetProcAddress: the EVNEVEL_CRYPT_buffer_* entry points, written from CryptHelper's calls.
 * A coded buffer starts with "EVC", a status byte (1 encrypted, 2 compressed) and the encode info
 * (code page) byte. Encrypted: key code, key check (FNV-1a of the key) and the RC4 stream of the
 * data under the key. Compressed: the plain length and LZSS data (4 KiB window).
 * Return codes: 0 ok, 1 not encoded, 2 wrong key, 3 not compressed, 4 output buffer too small
 * (then *outlen holds the size needed). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { const uint8_t *key; uint32_t len; uint32_t code; } KEY_ST;

enum { OK = 0, NOT_ENCODED = 1, WRONG_KEY = 2, NOT_COMPRESSED = 3, TOO_SMALL = 4 };
enum { HEAD = 5, ENC_HEAD = HEAD + 8, CMP_HEAD = HEAD + 4 };

static void put32(uint8_t *p, uint32_t v) { for (int i = 0; i < 4; i++) p[i] = (uint8_t)(v >> (8 * i)); }
static uint32_t get32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

static uint32_t fnv(const uint8_t *k, uint32_t n)
{
    uint32_t h = 2166136261u;
    while (n--) h = (h ^ *k++) * 16777619u;
    return h;
}

static void rc4(const uint8_t *key, uint32_t keylen, const uint8_t *in, uint8_t *out, uint32_t n)
{
    uint8_t s[256], t;
    int i, j = 0;
    for (i = 0; i < 256; i++) s[i] = (uint8_t)i;
    for (i = 0; i < 256; i++) { j = (j + s[i] + key[i % keylen]) & 255; t = s[i]; s[i] = s[j]; s[j] = t; }
    i = j = 0;
    for (uint32_t k = 0; k < n; k++)
    {
        i = (i + 1) & 255; j = (j + s[i]) & 255; t = s[i]; s[i] = s[j]; s[j] = t;
        out[k] = in[k] ^ s[(s[i] + s[j]) & 255];
    }
}

static int status_of(const uint8_t *b, uint32_t n)
{
    if (!b || n < HEAD || memcmp(b, "EVC", 3)) return 0;
    return b[3] == 1 && n >= ENC_HEAD ? 1 : b[3] == 2 && n >= CMP_HEAD ? 2 : 0;
}

static int give(const uint8_t *data, uint32_t n, uint8_t *out, uint32_t *outlen, int checkroom)
{
    int small = !out || (checkroom && *outlen < n);
    *outlen = n;
    if (small) return TOO_SMALL;
    memcpy(out, data, n);
    return OK;
}

int EVNEVEL_CRYPT_buffer_status(const uint8_t *buf, uint32_t buflen, uint8_t *status, uint8_t *encodeinfo)
{
    if (!buf || !status || !encodeinfo) return 1;
    *status = (uint8_t)status_of(buf, buflen);
    *encodeinfo = *status ? buf[4] : 0;
    return OK;
}

int EVNEVEL_CRYPT_buffer_encode(const uint8_t *buf, uint32_t buflen, const uint8_t *key, uint32_t keylen,
                                uint32_t keycode, uint8_t encodeinfo, uint8_t *out, uint32_t *outlen)
{
    if (!key || keylen < 3) return WRONG_KEY;
    uint32_t n = ENC_HEAD + buflen;
    uint8_t *r = malloc(n ? n : 1);
    memcpy(r, "EVC\1", 4);
    r[4] = encodeinfo;
    put32(r + 5, keycode);
    put32(r + 9, fnv(key, keylen));
    rc4(key, keylen, buf, r + ENC_HEAD, buflen);
    int rc = give(r, n, out, outlen, 1);
    free(r);
    return rc;
}

int EVNEVEL_CRYPT_buffer_decode(const uint8_t *buf, uint32_t buflen, const KEY_ST *keys, uint32_t keynum,
                                uint8_t *out, uint32_t *outlen)
{
    if (status_of(buf, buflen) != 1) return NOT_ENCODED;
    for (uint32_t k = 0; k < keynum; k++)
    {
        if (keys[k].code != get32(buf + 5) || !keys[k].key || keys[k].len == 0 || fnv(keys[k].key, keys[k].len) != get32(buf + 9)) continue;
        uint32_t n = buflen - ENC_HEAD;
        uint8_t *r = malloc(n ? n : 1);
        rc4(keys[k].key, keys[k].len, buf + ENC_HEAD, r, n);
        int rc = give(r, n, out, outlen, 0);
        free(r);
        return rc;
    }
    return WRONG_KEY;
}

int EVNEVEL_CRYPT_buffer_compress(const uint8_t *buf, uint32_t buflen, uint8_t *out, uint32_t *outlen)
{
    uint8_t *r = malloc(CMP_HEAD + buflen + buflen / 8 + 2);
    int32_t head[4096], *prev = malloc(sizeof(int32_t) * (buflen + 1));
    uint32_t n = CMP_HEAD, flagpos = 0, bit = 8, i = 0;
    memcpy(r, "EVC\2\0", 5);
    put32(r + 5, buflen);
    memset(head, -1, sizeof head);
    while (i < buflen)
    {
        if (bit == 8) { flagpos = n++; r[flagpos] = 0; bit = 0; }
        uint32_t best = 0, dist = 0;
        if (i + 3 <= buflen)
        {
            uint32_t h = (buf[i] * 33u * 33u + buf[i + 1] * 33u + buf[i + 2]) & 4095;
            int tries = 64;
            for (int32_t c = head[h]; c >= 0 && i - c <= 4096 && tries--; c = prev[c])
            {
                uint32_t l = 0;
                while (l < 18 && i + l < buflen && buf[c + l] == buf[i + l]) l++;
                if (l > best) { best = l; dist = i - c; }
            }
        }
        uint32_t step = best >= 3 ? best : 1;
        if (best >= 3)
        {
            r[n++] = (uint8_t)((dist - 1) & 255);
            r[n++] = (uint8_t)(((dist - 1) >> 8) << 4 | (best - 3));
        }
        else
        {
            r[flagpos] |= (uint8_t)(1 << bit);
            r[n++] = buf[i];
        }
        bit++;
        for (uint32_t e = i + step; i < e; i++)
            if (i + 3 <= buflen)
            {
                uint32_t h = (buf[i] * 33u * 33u + buf[i + 1] * 33u + buf[i + 2]) & 4095;
                prev[i] = head[h];
                head[h] = (int32_t)i;
            }
    }
    int rc = give(r, n, out, outlen, 1);
    free(prev);
    free(r);
    return rc;
}

int EVNEVEL_CRYPT_buffer_decompress(const uint8_t *buf, uint32_t buflen, uint8_t *out, uint32_t *outlen)
{
    if (status_of(buf, buflen) != 2) return NOT_COMPRESSED;
    uint32_t len = get32(buf + 5), n = 0, p = CMP_HEAD;
    uint8_t *r = malloc(len ? len : 1);
    while (n < len)
    {
        if (p >= buflen) goto bad;
        uint8_t flags = buf[p++];
        for (int bit = 0; bit < 8 && n < len; bit++)
        {
            if (flags >> bit & 1)
            {
                if (p >= buflen) goto bad;
                r[n++] = buf[p++];
                continue;
            }
            if (p + 2 > buflen) goto bad;
            uint32_t dist = (buf[p] | (buf[p + 1] >> 4) << 8) + 1, l = (buf[p + 1] & 15) + 3;
            p += 2;
            if (dist > n || n + l > len) goto bad;
            for (uint32_t k = 0; k < l; k++, n++) r[n] = r[n - dist];
        }
    }
    int rc = give(r, len, out, outlen, 1);
    free(r);
    return rc;
bad:
    free(r);
    return NOT_COMPRESSED;
}
