/*
 * Stand-in for the platform's native autofill manager library: the installed autofill services are
 * the lines of TIZEN_AUTOFILL_DIR/services, and the chosen one is kept in TIZEN_AUTOFILL_DIR/current.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define AM_ERROR_NONE 0
#define AM_ERROR_OUT_OF_MEMORY (-ENOMEM)
#define AM_ERROR_INVALID_PARAMETER (-EINVAL)
#define AM_ERROR_OPERATION_FAILED (-EIO)

#define AM_STATUS_CONNECTED 0

typedef struct {
    int connected;
} am_handle;

typedef void (*am_connection_status_changed_cb)(am_handle *handle, int result, int status, void *user_data);
typedef bool (*am_service_cb)(const char *app_id, void *user_data);

int am_create(am_handle **handle)
{
    if (handle == NULL)
        return AM_ERROR_INVALID_PARAMETER;
    *handle = calloc(1, sizeof(am_handle));
    return *handle ? AM_ERROR_NONE : AM_ERROR_OUT_OF_MEMORY;
}

int am_destroy(am_handle *handle)
{
    if (handle == NULL)
        return AM_ERROR_INVALID_PARAMETER;
    free(handle);
    return AM_ERROR_NONE;
}

int am_connect(am_handle *handle, am_connection_status_changed_cb callback, void *user_data)
{
    if (handle == NULL || callback == NULL)
        return AM_ERROR_INVALID_PARAMETER;
    handle->connected = 1;
    callback(handle, AM_ERROR_NONE, AM_STATUS_CONNECTED, user_data);
    return AM_ERROR_NONE;
}

/* Opens a file of the service folder; NULL with errno set when it can't. */
static FILE *open_file(const char *name, const char *mode)
{
    const char *folder = getenv("TIZEN_AUTOFILL_DIR");
    char *path;
    FILE *file;
    if (folder == NULL) {
        errno = ENOTDIR;
        return NULL;
    }
    if (asprintf(&path, "%s/%s", folder, name) < 0)
        return NULL;
    file = fopen(path, mode);
    free(path);
    return file;
}

/* Calls back for each installed service, in file order, until the callback returns false. */
static int foreach_service(am_service_cb callback, void *user_data)
{
    FILE *file = open_file("services", "r");
    char *line = NULL;
    size_t size = 0;
    ssize_t length;
    if (file == NULL)
        return errno == ENOENT ? AM_ERROR_NONE : AM_ERROR_OPERATION_FAILED;
    while ((length = getline(&line, &size, file)) >= 0) {
        line[strcspn(line, "\r\n")] = '\0';
        if (line[0] != '\0' && !callback(line, user_data))
            break;
    }
    free(line);
    fclose(file);
    return AM_ERROR_NONE;
}

int am_foreach_service(am_handle *handle, am_service_cb callback, void *user_data)
{
    if (handle == NULL || callback == NULL)
        return AM_ERROR_INVALID_PARAMETER;
    return foreach_service(callback, user_data);
}

int am_get_service(am_handle *handle, char **app_id)
{
    FILE *file;
    char *line = NULL;
    size_t size = 0;
    if (handle == NULL || app_id == NULL)
        return AM_ERROR_INVALID_PARAMETER;
    *app_id = NULL;
    file = open_file("current", "r");
    if (file == NULL)
        return errno == ENOENT ? AM_ERROR_NONE : AM_ERROR_OPERATION_FAILED;
    if (getline(&line, &size, file) >= 0) {
        line[strcspn(line, "\r\n")] = '\0';
        *app_id = line;
    } else {
        free(line);
    }
    fclose(file);
    return AM_ERROR_NONE;
}

static bool is_wanted(const char *app_id, void *wanted)
{
    if (strcmp(app_id, *(const char **)wanted) != 0)
        return true;
    *(const char **)wanted = NULL;
    return false;
}

int am_set_service(am_handle *handle, const char *app_id)
{
    const char *wanted = app_id;
    FILE *file;
    int ret;
    if (handle == NULL || app_id == NULL)
        return AM_ERROR_INVALID_PARAMETER;
    ret = foreach_service(is_wanted, &wanted);
    if (ret != AM_ERROR_NONE)
        return ret;
    if (wanted != NULL)
        return AM_ERROR_INVALID_PARAMETER;
    file = open_file("current", "w");
    if (file == NULL)
        return AM_ERROR_OPERATION_FAILED;
    fprintf(file, "%s\n", app_id);
    return fclose(file) == 0 ? AM_ERROR_NONE : AM_ERROR_OPERATION_FAILED;
}
