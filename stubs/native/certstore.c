/*
 * Stand-in for the platform's native certificate service: lists the certificate files of the
 * folder that TIZEN_CERT_STORE names and reads their fields with OpenSSL's libcrypto.
 * A file's title is its name without extension; files that hold no certificate are skipped.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <openssl/bio.h>
#include <openssl/evp.h>
#include <openssl/pem.h>
#include <openssl/x509.h>
#include <openssl/x509v3.h>

#define CS_SUCCESS 1
#define CS_FAIL 0
#define CS_NO_STORE -1
#define CS_NOT_FOUND -2

/* One certificate of a list: its file path and its title. */
typedef struct cs_list_item {
    char *path;
    char *title;
    struct cs_list_item *next;
} cs_list_item;

typedef struct {
    char *folder;
} cs_instance;

/* The fields a certificate's details show; the order is the managed enum's. */
enum {
    SUBJECT_COMMON_NAME,
    SUBJECT_ORGANIZATION_NAME,
    ISSUER_COMMON_NAME,
    ISSUER_ORGANIZATION_NAME,
    VERSION,
    SERIAL_NUMBER,
    SIGNATURE_ALGORITHM,
    KEY_USAGE,
    KEY
};

int cs_instance_new(cs_instance **instance)
{
    const char *folder = getenv("TIZEN_CERT_STORE");
    *instance = calloc(1, sizeof(cs_instance));
    if (*instance == NULL)
        return CS_FAIL;
    (*instance)->folder = folder ? strdup(folder) : NULL;
    return CS_SUCCESS;
}

void cs_instance_free(cs_instance *instance)
{
    if (instance == NULL)
        return;
    free(instance->folder);
    free(instance);
}

static X509 *load_file(const char *path)
{
    FILE *file = fopen(path, "rb");
    X509 *cert;
    if (file == NULL)
        return NULL;
    cert = PEM_read_X509(file, NULL, NULL, NULL);
    if (cert == NULL) {
        rewind(file);
        cert = d2i_X509_fp(file, NULL);
    }
    fclose(file);
    return cert;
}

static int is_ca(X509 *cert)
{
    return X509_check_ca(cert) > 0 ? 1 : 0;
}

int cs_list_free(cs_instance *instance, cs_list_item **list)
{
    cs_list_item *item = list ? *list : NULL;
    (void)instance;
    while (item != NULL) {
        cs_list_item *next = item->next;
        free(item->path);
        free(item->title);
        free(item);
        item = next;
    }
    if (list)
        *list = NULL;
    return CS_SUCCESS;
}

/* Lists the store's certificates in name order; end_user_only keeps those that are not CAs. */
static int list_store(cs_instance *instance, int end_user_only, cs_list_item **list, int *count)
{
    struct dirent **entries;
    cs_list_item **tail = list;
    int n, i;

    *list = NULL;
    *count = 0;
    if (instance == NULL || instance->folder == NULL)
        return CS_NO_STORE;
    n = scandir(instance->folder, &entries, NULL, alphasort);
    if (n < 0)
        return CS_NO_STORE;
    for (i = 0; i < n; i++) {
        char *path, *dot;
        X509 *cert = NULL;
        if (entries[i]->d_name[0] != '.' && asprintf(&path, "%s/%s", instance->folder, entries[i]->d_name) >= 0) {
            cert = load_file(path);
            if (cert != NULL && !(end_user_only && is_ca(cert))) {
                cs_list_item *item = calloc(1, sizeof(cs_list_item));
                item->path = path;
                item->title = strdup(entries[i]->d_name);
                dot = strrchr(item->title, '.');
                if (dot != NULL && dot != item->title)
                    *dot = '\0';
                *tail = item;
                tail = &item->next;
                (*count)++;
            } else {
                free(path);
            }
            X509_free(cert);
        }
        free(entries[i]);
    }
    free(entries);
    return CS_SUCCESS;
}

int cs_list_all(cs_instance *instance, int store, int root_only, cs_list_item **list, int *count)
{
    (void)store;
    (void)root_only;
    return list_store(instance, 0, list, count);
}

int cs_list_end_user(cs_instance *instance, int store, cs_list_item **list, int *count)
{
    (void)store;
    return list_store(instance, 1, list, count);
}

int cs_load(cs_instance *instance, const char *path, X509 **cert)
{
    (void)instance;
    *cert = load_file(path);
    return *cert != NULL ? CS_SUCCESS : CS_NOT_FOUND;
}

void cs_cert_free(X509 *cert)
{
    X509_free(cert);
}

static char *name_entry(X509_NAME *name, int nid)
{
    int length = X509_NAME_get_text_by_NID(name, nid, NULL, 0);
    char *text = malloc(length > 0 ? length + 1 : 1);
    text[0] = '\0';
    if (length > 0)
        X509_NAME_get_text_by_NID(name, nid, text, length + 1);
    return text;
}

static char *bio_text(BIO *bio)
{
    char *data;
    long length = BIO_get_mem_data(bio, &data);
    char *text = malloc(length + 1);
    memcpy(text, data, length);
    text[length] = '\0';
    BIO_free(bio);
    return text;
}

/* The field's text, allocated; free it with cs_string_free. */
char *cs_get_field(X509 *cert, int field)
{
    BIO *bio;
    char *text = NULL;
    switch (field) {
    case SUBJECT_COMMON_NAME:
        return name_entry(X509_get_subject_name(cert), NID_commonName);
    case SUBJECT_ORGANIZATION_NAME:
        return name_entry(X509_get_subject_name(cert), NID_organizationName);
    case ISSUER_COMMON_NAME:
        return name_entry(X509_get_issuer_name(cert), NID_commonName);
    case ISSUER_ORGANIZATION_NAME:
        return name_entry(X509_get_issuer_name(cert), NID_organizationName);
    case VERSION:
        asprintf(&text, "%ld", X509_get_version(cert) + 1);
        return text;
    case SERIAL_NUMBER: {
        BIGNUM *serial = ASN1_INTEGER_to_BN(X509_get0_serialNumber(cert), NULL);
        char *hex = BN_bn2hex(serial);
        text = strdup(hex);
        OPENSSL_free(hex);
        BN_free(serial);
        return text;
    }
    case SIGNATURE_ALGORITHM:
        return strdup(OBJ_nid2ln(X509_get_signature_nid(cert)));
    case KEY_USAGE: {
        int index = X509_get_ext_by_NID(cert, NID_key_usage, -1);
        bio = BIO_new(BIO_s_mem());
        if (index >= 0)
            X509V3_EXT_print(bio, X509_get_ext(cert, index), 0, 0);
        return bio_text(bio);
    }
    case KEY:
        bio = BIO_new(BIO_s_mem());
        EVP_PKEY_print_public(bio, X509_get0_pubkey(cert), 4, NULL);
        return bio_text(bio);
    default:
        return strdup("");
    }
}

void cs_string_free(char *text)
{
    free(text);
}

/* Validity dates as seconds since 1970 (UTC), and the CA flag (1 for a CA, else 0). */
int cs_get_info(X509 *cert, long long *not_before, long long *not_after, int *root_ca)
{
    struct tm time;
    if (!ASN1_TIME_to_tm(X509_get0_notBefore(cert), &time))
        return CS_FAIL;
    *not_before = timegm(&time);
    if (!ASN1_TIME_to_tm(X509_get0_notAfter(cert), &time))
        return CS_FAIL;
    *not_after = timegm(&time);
    *root_ca = is_ca(cert);
    return CS_SUCCESS;
}
