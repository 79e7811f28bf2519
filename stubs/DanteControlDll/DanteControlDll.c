/*
 * DanteControlDll stand-in.
 *
 * A plain stand-in for the vendor's native DanteControlDll.dll, which cannot be had. It
 * simulates a few Dante devices in memory so that the program's Model code
 * (src/Model/DanteControl/DanteControlDllWrapper.cs and its callers) runs in tests. It exports
 * only the entry points that the program calls, with the signatures of the wrapper's DllImport
 * declarations. Every Get returns what the configuration file or an earlier Set put there.
 *
 * Build (the test project does this before its build):
 *   gcc -shared -fPIC -O2 -fvisibility=hidden -pthread -o DanteControlDll.dll.so DanteControlDll.c
 * .NET's DllImport("DanteControlDll.dll") finds DanteControlDll.dll.so on Linux.
 *
 * Configuration: StartDapi reads the text file named by the environment variable
 * DANTE_STUB_CONFIG. One item a line; empty lines and lines starting with '#' are skipped.
 * "device <name>" starts a device; the "<key> <value>" lines after it set its starting values:
 *   manufacturer <text>        model <text>         (as GetDanteManfVersion reports them)
 *   tx <count>                 rx <count>           (channels, named "01", "02", ...)
 *   dante_ip <a.b.c.d>         (automatic address; SetDanteIPAuto returns to it)
 *   dante_mac <text>  dante_speed <text>  dante_mask <text>  dante_gateway <text>
 *   dante_ip_mode <0|1>        (0 = automatic, 1 = manual, as the program reads it)
 *   sample_rate <Hz>           sample_rates <Hz> <Hz> ... (up to 6, the available ones)
 *   lock <n>  status <n>  power <n>  led <n>  position <n>  audio_spec <n>  preset_mode <n>
 *   bank <0..9>  delay <n>  analog_gain <n>
 *   host_mac <xx:xx:xx:xx:xx:xx>
 *   host_ip_mode <0|1>         (0 = automatic, 1 = manual)
 *   host_auto_ip <a.b.c.d>  host_manual_ip <a.b.c.d>  host_mask <a.b.c.d>  host_gateway <a.b.c.d>
 *   system_version <major.minor>  dante_version <major.minor>  host_version <major.minor>
 *                              (e.g. 1.200, 4.02: the minor part is the number after the dot)
 *   level <channel> <dB>       (signal level; channels without one report -10000, no signal)
 * Anything not given starts at zero (EQ, group, test tone, target bank and FIR data always do).
 *
 * BrowseRediscover reads the file again: devices that are new in it appear, and known devices
 * (matched by the name in the file, even after a rename) take their system, Dante and host
 * versions from it again; everything else keeps what Set calls put there.
 *
 * Results are 0 for success; an unknown device name gives 2 and a bad value 5 (the numbers of
 * AUD_ERR_NOTCONN and AUD_ERR_INVALIDPARAMETER in the program's DapiErrorCode).
 */

#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

#define ERR_NO_DEVICE 2
#define ERR_PARAMETER 5

#define MAX_DEVICES 64
#define MAX_LIST_NAMES 1024        /* slots in the GetDeviceInformation buffer */
#define NAME_SIZE 32               /* device and channel names: 31 bytes and the zero */
#define NETWORK_SIZE 30            /* GetDanteNetwork fields */
#define MANUFACTURER_SIZE 64       /* manufacturer and model */
#define SUBSCRIPTION_SIZE 65       /* "txChannel@txDevice" */
#define MAX_CHANNELS 64
#define MAX_SAMPLE_RATES 6
#define GROUP_SIZE 36
#define BANKS 10
#define ALL_BANKS 255
#define FIR_SELECT_SIZE 5          /* mode, steering, spread, room depth, room type */
#define FIR_UNITS 8
#define FIR_BLOCKS 4
#define FIR_BLOCK_SIZE 1024
#define EQ_BANDS 25
#define NO_SIGNAL -10000.0f

#define SUBSCRIPTION_NONE 0        /* rx status: no subscription */
#define SUBSCRIPTION_UNRESOLVED 1  /* rx status: transmitter unknown */
#define SUBSCRIPTION_DYNAMIC 9     /* rx status: subscribed and healthy */

struct device {
    char config_name[NAME_SIZE];   /* the name in the configuration file */
    char name[NAME_SIZE];
    char manufacturer[MANUFACTURER_SIZE];
    char model[MANUFACTURER_SIZE];
    uint16_t tx_count;
    uint16_t rx_count;
    char subscription[MAX_CHANNELS][SUBSCRIPTION_SIZE];    /* per rx channel */
    uint8_t multicast[MAX_CHANNELS];                       /* per tx channel */
    char dante_auto_ip[NETWORK_SIZE];
    char dante_ip[NETWORK_SIZE];
    char dante_mac[NETWORK_SIZE];
    char dante_speed[NETWORK_SIZE];
    char dante_mask[NETWORK_SIZE];
    char dante_gateway[NETWORK_SIZE];
    uint8_t dante_ip_mode;
    uint32_t sample_rate;
    uint32_t sample_rates[MAX_SAMPLE_RATES];
    uint32_t sample_rate_count;
    uint8_t lock;
    uint8_t status;
    uint8_t power;
    uint8_t led;
    uint8_t position;
    uint8_t audio_spec;
    uint8_t preset_mode;
    uint8_t bank;
    uint8_t target_bank;
    int8_t fir_select[BANKS][FIR_SELECT_SIZE];
    uint8_t fir_filter[BANKS][FIR_UNITS][FIR_BLOCKS][FIR_BLOCK_SIZE];
    uint8_t test_tone;
    uint16_t delay;
    int8_t eq[EQ_BANDS];
    int8_t eq_saved[EQ_BANDS];
    int8_t analog_gain;
    uint8_t group[GROUP_SIZE];
    uint8_t host_mac[6];
    uint8_t host_ip_mode;
    uint32_t host_auto_ip;
    uint32_t host_manual_ip;
    uint32_t host_mask;
    uint32_t host_gateway;
    uint16_t system_major;
    uint16_t system_minor;
    uint8_t dante_major;
    uint8_t dante_minor;
    uint8_t host_major;
    uint8_t host_minor;
    float level[MAX_CHANNELS];
    uint32_t identify_count;
    uint32_t reboot_count;
};

static pthread_mutex_t mutex = PTHREAD_MUTEX_INITIALIZER;
static struct device *devices[MAX_DEVICES];
static int device_count;

/* ---------------------------------------------------------------- helpers */

static void copy_text(char *to, const char *from, size_t size)
{
    snprintf(to, size, "%s", from);
}

static uint32_t parse_ip(const char *text)
{
    unsigned a = 0, b = 0, c = 0, d = 0;
    sscanf(text, "%u.%u.%u.%u", &a, &b, &c, &d);
    return (uint32_t)(a & 255) << 24 | (b & 255) << 16 | (c & 255) << 8 | (d & 255);
}

static void parse_version(const char *text, unsigned *major, unsigned *minor)
{
    *major = 0;
    *minor = 0;
    sscanf(text, "%u.%u", major, minor);
}

/* The value whose bytes lie in memory most significant first. */
static uint16_t big_endian16(uint16_t value)
{
    uint16_t result;
    uint8_t *bytes = (uint8_t *)&result;
    bytes[0] = (uint8_t)(value >> 8);
    bytes[1] = (uint8_t)value;
    return result;
}

static uint16_t from_big_endian16(uint16_t value)
{
    uint8_t *bytes = (uint8_t *)&value;
    return (uint16_t)(bytes[0] << 8 | bytes[1]);
}

static void channel_name(unsigned index, char *name)
{
    snprintf(name, NAME_SIZE, "%02u", index + 1);
}

/* The index of the channel called name among count channels, or -1. */
static int channel_index(const char *name, unsigned count)
{
    char candidate[NAME_SIZE];
    for (unsigned index = 0; index < count; ++index) {
        channel_name(index, candidate);
        if (strcmp(candidate, name) == 0) {
            return (int)index;
        }
    }
    return -1;
}

static struct device *find_device(const char *name)
{
    for (int index = 0; index < device_count; ++index) {
        if (strcmp(devices[index]->name, name) == 0) {
            return devices[index];
        }
    }
    return NULL;
}

/* Takes the mutex and returns the device, or returns NULL without the mutex. */
static struct device *lock_device(const char *name)
{
    struct device *device;
    pthread_mutex_lock(&mutex);
    device = find_device(name);
    if (device == NULL) {
        pthread_mutex_unlock(&mutex);
    }
    return device;
}

static void unlock(void)
{
    pthread_mutex_unlock(&mutex);
}

/* ---------------------------------------------------------- configuration */

static uint16_t channel_count(const char *value)
{
    unsigned count = (unsigned)strtoul(value, NULL, 10);
    return (uint16_t)(count > MAX_CHANNELS ? MAX_CHANNELS : count);
}

static void set_key(struct device *device, const char *key, const char *value)
{
    unsigned major, minor;
    if (strcmp(key, "manufacturer") == 0) {
        copy_text(device->manufacturer, value, MANUFACTURER_SIZE);
    } else if (strcmp(key, "model") == 0) {
        copy_text(device->model, value, MANUFACTURER_SIZE);
    } else if (strcmp(key, "tx") == 0) {
        device->tx_count = channel_count(value);
    } else if (strcmp(key, "rx") == 0) {
        device->rx_count = channel_count(value);
    } else if (strcmp(key, "dante_ip") == 0) {
        copy_text(device->dante_auto_ip, value, NETWORK_SIZE);
        copy_text(device->dante_ip, value, NETWORK_SIZE);
    } else if (strcmp(key, "dante_mac") == 0) {
        copy_text(device->dante_mac, value, NETWORK_SIZE);
    } else if (strcmp(key, "dante_speed") == 0) {
        copy_text(device->dante_speed, value, NETWORK_SIZE);
    } else if (strcmp(key, "dante_mask") == 0) {
        copy_text(device->dante_mask, value, NETWORK_SIZE);
    } else if (strcmp(key, "dante_gateway") == 0) {
        copy_text(device->dante_gateway, value, NETWORK_SIZE);
    } else if (strcmp(key, "dante_ip_mode") == 0) {
        device->dante_ip_mode = (uint8_t)atoi(value);
    } else if (strcmp(key, "sample_rate") == 0) {
        device->sample_rate = (uint32_t)strtoul(value, NULL, 10);
    } else if (strcmp(key, "sample_rates") == 0) {
        char *end;
        device->sample_rate_count = 0;
        while (device->sample_rate_count < MAX_SAMPLE_RATES) {
            uint32_t rate = (uint32_t)strtoul(value, &end, 10);
            if (end == value) {
                break;
            }
            device->sample_rates[device->sample_rate_count++] = rate;
            value = end;
        }
    } else if (strcmp(key, "lock") == 0) {
        device->lock = (uint8_t)atoi(value);
    } else if (strcmp(key, "status") == 0) {
        device->status = (uint8_t)atoi(value);
    } else if (strcmp(key, "power") == 0) {
        device->power = (uint8_t)atoi(value);
    } else if (strcmp(key, "led") == 0) {
        device->led = (uint8_t)atoi(value);
    } else if (strcmp(key, "position") == 0) {
        device->position = (uint8_t)atoi(value);
    } else if (strcmp(key, "audio_spec") == 0) {
        device->audio_spec = (uint8_t)atoi(value);
    } else if (strcmp(key, "preset_mode") == 0) {
        device->preset_mode = (uint8_t)atoi(value);
    } else if (strcmp(key, "bank") == 0) {
        device->bank = (uint8_t)atoi(value);
    } else if (strcmp(key, "delay") == 0) {
        device->delay = (uint16_t)atoi(value);
    } else if (strcmp(key, "analog_gain") == 0) {
        device->analog_gain = (int8_t)atoi(value);
    } else if (strcmp(key, "host_mac") == 0) {
        unsigned mac[6] = { 0 };
        sscanf(value, "%x%*c%x%*c%x%*c%x%*c%x%*c%x", &mac[0], &mac[1], &mac[2], &mac[3], &mac[4], &mac[5]);
        for (int index = 0; index < 6; ++index) {
            device->host_mac[index] = (uint8_t)mac[index];
        }
    } else if (strcmp(key, "host_ip_mode") == 0) {
        device->host_ip_mode = (uint8_t)atoi(value);
    } else if (strcmp(key, "host_auto_ip") == 0) {
        device->host_auto_ip = parse_ip(value);
    } else if (strcmp(key, "host_manual_ip") == 0) {
        device->host_manual_ip = parse_ip(value);
    } else if (strcmp(key, "host_mask") == 0) {
        device->host_mask = parse_ip(value);
    } else if (strcmp(key, "host_gateway") == 0) {
        device->host_gateway = parse_ip(value);
    } else if (strcmp(key, "system_version") == 0) {
        parse_version(value, &major, &minor);
        device->system_major = (uint16_t)major;
        device->system_minor = (uint16_t)minor;
    } else if (strcmp(key, "dante_version") == 0) {
        parse_version(value, &major, &minor);
        device->dante_major = (uint8_t)major;
        device->dante_minor = (uint8_t)minor;
    } else if (strcmp(key, "host_version") == 0) {
        parse_version(value, &major, &minor);
        device->host_major = (uint8_t)major;
        device->host_minor = (uint8_t)minor;
    } else if (strcmp(key, "level") == 0) {
        char *end;
        unsigned channel = (unsigned)strtoul(value, &end, 10);
        if (channel < MAX_CHANNELS) {
            device->level[channel] = strtof(end, NULL);
        }
    }
}

static struct device *new_device(const char *name)
{
    struct device *device = calloc(1, sizeof *device);
    if (device == NULL) {
        return NULL;
    }
    copy_text(device->config_name, name, NAME_SIZE);
    copy_text(device->name, name, NAME_SIZE);
    for (int channel = 0; channel < MAX_CHANNELS; ++channel) {
        device->level[channel] = NO_SIGNAL;
    }
    return device;
}

/* Reads the configuration file into list; returns the number of devices, or -1. */
static int read_configuration(struct device **list)
{
    const char *path = getenv("DANTE_STUB_CONFIG");
    char line[512];
    int count = 0;
    FILE *file;

    if (path == NULL || (file = fopen(path, "r")) == NULL) {
        return -1;
    }
    while (fgets(line, sizeof line, file) != NULL) {
        char *key = line + strspn(line, " \t");
        char *value;
        char *end = key + strlen(key);
        while (end > key && (end[-1] == '\n' || end[-1] == '\r' || end[-1] == ' ' || end[-1] == '\t')) {
            *--end = 0;
        }
        if (*key == 0 || *key == '#') {
            continue;
        }
        value = key + strcspn(key, " \t");
        if (*value != 0) {
            *value++ = 0;
            value += strspn(value, " \t");
        }
        if (strcmp(key, "device") == 0) {
            if (count < MAX_DEVICES && (list[count] = new_device(value)) != NULL) {
                ++count;
            }
        } else if (count > 0) {
            set_key(list[count - 1], key, value);
        }
    }
    fclose(file);
    return count;
}

static void free_devices(void)
{
    for (int index = 0; index < device_count; ++index) {
        free(devices[index]);
    }
    device_count = 0;
}

/* ------------------------------------------------------- start and browse */

EXPORT uint32_t StartDapi(void)
{
    int count;
    pthread_mutex_lock(&mutex);
    free_devices();
    count = read_configuration(devices);
    device_count = count < 0 ? 0 : count;
    unlock();
    return count < 0 ? ERR_PARAMETER : 0;
}

EXPORT void EndDapi(void)
{
    pthread_mutex_lock(&mutex);
    free_devices();
    unlock();
}

EXPORT uint32_t StartBrowsing(void)
{
    return 0;
}

EXPORT void EndBrowsing(void)
{
}

EXPORT uint32_t BrowseRediscover(void)
{
    struct device *list[MAX_DEVICES];
    int count;

    pthread_mutex_lock(&mutex);
    count = read_configuration(list);
    for (int index = 0; index < count; ++index) {
        struct device *known = NULL;
        for (int search = 0; search < device_count; ++search) {
            if (strcmp(devices[search]->config_name, list[index]->config_name) == 0) {
                known = devices[search];
            }
        }
        if (known != NULL) {
            known->system_major = list[index]->system_major;
            known->system_minor = list[index]->system_minor;
            known->dante_major = list[index]->dante_major;
            known->dante_minor = list[index]->dante_minor;
            known->host_major = list[index]->host_major;
            known->host_minor = list[index]->host_minor;
            free(list[index]);
        } else if (device_count < MAX_DEVICES) {
            devices[device_count++] = list[index];
        } else {
            free(list[index]);
        }
    }
    unlock();
    return count < 0 ? ERR_PARAMETER : 0;
}

EXPORT int32_t GetDeviceInformation(char *names)
{
    pthread_mutex_lock(&mutex);
    for (int index = 0; index < device_count && index < MAX_LIST_NAMES; ++index) {
        copy_text(names + index * NAME_SIZE, devices[index]->name, NAME_SIZE);
    }
    unlock();
    return 1;
}

EXPORT uint32_t StartRouting(const char *name)
{
    if (lock_device(name) == NULL) {
        return ERR_NO_DEVICE;
    }
    unlock();
    return 0;
}

EXPORT void EndRouting(const char *name)
{
    (void)name;
}

EXPORT void EndConMon(const char *name)
{
    (void)name;
}

/* --------------------------------------------------------- Dante settings */

EXPORT uint32_t ChangeDeviceName(const char *name, const char *new_name)
{
    struct device *device;
    size_t length = strlen(new_name);
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if (length == 0 || length >= NAME_SIZE || (find_device(new_name) != NULL && find_device(new_name) != device)) {
        unlock();
        return ERR_PARAMETER;
    }
    copy_text(device->name, new_name, NAME_SIZE);
    unlock();
    return 0;
}

EXPORT uint32_t GetDanteManfVersion(const char *name, char *manufacturer, char *model)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    copy_text(manufacturer, device->manufacturer, MANUFACTURER_SIZE);
    copy_text(model, device->model, MANUFACTURER_SIZE);
    unlock();
    return 0;
}

EXPORT uint32_t GetDanteNetwork(const char *name, char *ip, char *mac, char *speed, char *mask, char *gateway, uint8_t *ip_mode)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    copy_text(ip, device->dante_ip, NETWORK_SIZE);
    copy_text(mac, device->dante_mac, NETWORK_SIZE);
    copy_text(speed, device->dante_speed, NETWORK_SIZE);
    copy_text(mask, device->dante_mask, NETWORK_SIZE);
    copy_text(gateway, device->dante_gateway, NETWORK_SIZE);
    *ip_mode = device->dante_ip_mode;
    unlock();
    return 0;
}

EXPORT uint32_t SetDanteIP(const char *name, const char *ip, const char *mask, const char *gateway)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    copy_text(device->dante_ip, ip, NETWORK_SIZE);
    copy_text(device->dante_mask, mask, NETWORK_SIZE);
    copy_text(device->dante_gateway, gateway, NETWORK_SIZE);
    device->dante_ip_mode = 1;
    unlock();
    return 0;
}

EXPORT uint32_t SetDanteIPAuto(const char *name)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    copy_text(device->dante_ip, device->dante_auto_ip, NETWORK_SIZE);
    device->dante_ip_mode = 0;
    unlock();
    return 0;
}

EXPORT uint32_t GetDanteSRate(const char *name, uint16_t *mode, uint32_t *current, uint32_t *next, uint32_t *count, uint32_t *available)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *mode = 0;
    *current = device->sample_rate;
    *next = device->sample_rate;
    *count = device->sample_rate_count;
    memcpy(available, device->sample_rates, device->sample_rate_count * sizeof *available);
    unlock();
    return 0;
}

EXPORT uint32_t SetDanteSRate(const char *name, uint32_t rate)
{
    struct device *device;
    uint32_t result = ERR_PARAMETER;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    for (uint32_t index = 0; index < device->sample_rate_count; ++index) {
        if (device->sample_rates[index] == rate) {
            device->sample_rate = rate;
            result = 0;
        }
    }
    unlock();
    return result;
}

EXPORT uint32_t GetDeviceLock(const char *name, uint8_t *lock)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *lock = device->lock;
    unlock();
    return 0;
}

EXPORT uint32_t IdentifyDevice(const char *name)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    ++device->identify_count;
    unlock();
    return 0;
}

/* ---------------------------------------------------- channels and routing */

EXPORT uint16_t GetNumRxChannels(const char *name)
{
    struct device *device;
    uint16_t count;
    if ((device = lock_device(name)) == NULL) {
        return 0;
    }
    count = device->rx_count;
    unlock();
    return count;
}

EXPORT uint16_t GetNumTxChannels(const char *name)
{
    struct device *device;
    uint16_t count;
    if ((device = lock_device(name)) == NULL) {
        return 0;
    }
    count = device->tx_count;
    unlock();
    return count;
}

EXPORT void GetRxChannelName(const char *name, uint32_t index, char *channel)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return;
    }
    if (index < device->rx_count) {
        channel_name(index, channel);
    }
    unlock();
}

EXPORT void GetTxChannelName(const char *name, uint32_t index, char *channel)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return;
    }
    if (index < device->tx_count) {
        channel_name(index, channel);
    }
    unlock();
}

EXPORT uint32_t Subscribe(const char *rx_device, const char *rx_channel, const char *tx_device, const char *tx_channel)
{
    struct device *device;
    int index;
    if ((device = lock_device(rx_device)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if ((index = channel_index(rx_channel, device->rx_count)) < 0) {
        unlock();
        return ERR_PARAMETER;
    }
    snprintf(device->subscription[index], SUBSCRIPTION_SIZE, "%s@%s", tx_channel, tx_device);
    unlock();
    return 0;
}

EXPORT void GetSubscription(const char *name, const char *rx_channel, char *subscription, uint8_t *status, uint32_t *multicast)
{
    struct device *device;
    struct device *transmitter;
    char tx_channel[SUBSCRIPTION_SIZE];
    char *at;
    int index;
    if ((device = lock_device(name)) == NULL) {
        return;
    }
    if ((index = channel_index(rx_channel, device->rx_count)) < 0) {
        unlock();
        return;
    }
    copy_text(subscription, device->subscription[index], SUBSCRIPTION_SIZE);
    *status = SUBSCRIPTION_NONE;
    *multicast = 0xFFFFFFFF;
    copy_text(tx_channel, device->subscription[index], SUBSCRIPTION_SIZE);
    if ((at = strchr(tx_channel, '@')) != NULL) {
        *at = 0;
        *status = SUBSCRIPTION_UNRESOLVED;
        transmitter = find_device(at + 1);
        if (transmitter != NULL && (index = channel_index(tx_channel, transmitter->tx_count)) >= 0) {
            *status = SUBSCRIPTION_DYNAMIC;
            *multicast = transmitter->multicast[index];
        }
    }
    unlock();
}

/* Nonzero when the tx channel is multicast, as the wrapper reads it. */
EXPORT uint32_t GetTxCastFlow(const char *name, const char *tx_channel, uint16_t *flow)
{
    struct device *device;
    uint32_t result = 0;
    int index;
    (void)flow;
    if ((device = lock_device(name)) == NULL) {
        return 0;
    }
    if ((index = channel_index(tx_channel, device->tx_count)) >= 0) {
        result = device->multicast[index];
    }
    unlock();
    return result;
}

EXPORT uint32_t SetTxCastFlow(const char *name, const char *tx_channel, uint8_t multicast)
{
    struct device *device;
    int index;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if ((index = channel_index(tx_channel, device->tx_count)) < 0) {
        unlock();
        return ERR_PARAMETER;
    }
    device->multicast[index] = multicast != 0;
    unlock();
    return 0;
}

EXPORT float GetSignalLevel(const char *name, uint16_t index)
{
    struct device *device;
    float level = NO_SIGNAL;
    if ((device = lock_device(name)) == NULL) {
        return NO_SIGNAL;
    }
    if (index < MAX_CHANNELS) {
        level = device->level[index];
    }
    unlock();
    return level;
}

/* ---------------------------------------------------------- vendor values */

#define GETTER(entry, type, field)                               \
    EXPORT uint32_t entry(const char *name, type *value)         \
    {                                                            \
        struct device *device;                                   \
        if ((device = lock_device(name)) == NULL) {              \
            return ERR_NO_DEVICE;                                \
        }                                                        \
        *value = device->field;                                  \
        unlock();                                                \
        return 0;                                                \
    }

#define SETTER(entry, type, field)                               \
    EXPORT uint32_t entry(const char *name, type value)          \
    {                                                            \
        struct device *device;                                   \
        if ((device = lock_device(name)) == NULL) {              \
            return ERR_NO_DEVICE;                                \
        }                                                        \
        device->field = value;                                   \
        unlock();                                                \
        return 0;                                                \
    }

GETTER(GetVendorPowerControl, uint8_t, power)
SETTER(SetVendorPowerControl, uint8_t, power)
GETTER(GetVendorSetPosition, uint8_t, position)
SETTER(SetVendorSetPosition, uint8_t, position)
GETTER(GetVendorLedDisplay, uint8_t, led)
SETTER(SetVendorLedDisplay, uint8_t, led)
GETTER(GetVendorAudioSpec, uint8_t, audio_spec)
GETTER(GetVendorPresetMode, uint8_t, preset_mode)
GETTER(GetVendorBank, uint8_t, bank)
GETTER(GetVendorTestTone, uint8_t, test_tone)
SETTER(SetVendorTestTone, uint8_t, test_tone)
GETTER(GetVendorAnalogGain, int8_t, analog_gain)
SETTER(SetVendorAnalogGain, int8_t, analog_gain)

EXPORT uint32_t GetVendorStatus(const char *name, uint8_t *status, uint8_t *flag)
{
    struct device *device;
    (void)flag;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *status = device->status;
    unlock();
    return 0;
}

EXPORT uint32_t SetVendorReboot(const char *name)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    ++device->reboot_count;
    unlock();
    return 0;
}

EXPORT uint32_t GetVendorGroup(const char *name, uint8_t *group)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    memcpy(group, device->group, GROUP_SIZE);
    unlock();
    return 0;
}

EXPORT uint32_t SetVendorGroup(const char *name, const uint8_t *group)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    memcpy(device->group, group, GROUP_SIZE);
    unlock();
    return 0;
}

/* Major and minor cross the boundary big-endian; the wrapper swaps them. */
EXPORT uint32_t GetVendorSystemVersion(const char *name, uint16_t *major, uint16_t *minor)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *major = big_endian16(device->system_major);
    *minor = big_endian16(device->system_minor);
    unlock();
    return 0;
}

EXPORT uint32_t GetVendorDanteVersion(const char *name, uint8_t *major, uint8_t *minor)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *major = device->dante_major;
    *minor = device->dante_minor;
    unlock();
    return 0;
}

EXPORT uint32_t GetVendorHostVersion(const char *name, uint8_t *major, uint8_t *minor)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *major = device->host_major;
    *minor = device->host_minor;
    unlock();
    return 0;
}

EXPORT uint32_t SetVendorBank(const char *name, uint8_t bank)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if (bank >= BANKS) {
        unlock();
        return ERR_PARAMETER;
    }
    device->bank = bank;
    unlock();
    return 0;
}

/* 0..9 addresses one bank for the FIR calls, 255 all of them. */
EXPORT uint32_t SetVendorTargetBank(const char *name, uint8_t bank)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if (bank >= BANKS && bank != ALL_BANKS) {
        unlock();
        return ERR_PARAMETER;
    }
    device->target_bank = bank;
    unlock();
    return 0;
}

/* Five bytes out for the target bank (the current bank while all banks are the target). */
EXPORT uint32_t GetVendorFIRSelect(const char *name, int8_t *select)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    memcpy(select, device->fir_select[device->target_bank == ALL_BANKS ? device->bank : device->target_bank], FIR_SELECT_SIZE);
    unlock();
    return 0;
}

/* Three bytes in: mode, then steering and spread for mode 2, or room depth and type for mode 3. */
EXPORT uint32_t SetVendorFIRSelect(const char *name, const int8_t *select)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    for (int bank = 0; bank < BANKS; ++bank) {
        int8_t *bank_select = device->fir_select[bank];
        if (device->target_bank != ALL_BANKS && device->target_bank != bank) {
            continue;
        }
        bank_select[0] = select[0];
        if (select[0] == 2) {
            bank_select[1] = select[1];
            bank_select[2] = select[2];
        } else if (select[0] == 3) {
            bank_select[3] = select[1];
            bank_select[4] = select[2];
        }
    }
    unlock();
    return 0;
}

/* One packet: unit 1..8, block 1..4, then 1024 bytes of coefficients. */
EXPORT uint32_t SetVendorFIRFilter(const char *name, const uint8_t *packet)
{
    struct device *device;
    uint8_t unit = packet[0];
    uint8_t block = packet[1];
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if (unit < 1 || unit > FIR_UNITS || block < 1 || block > FIR_BLOCKS) {
        unlock();
        return ERR_PARAMETER;
    }
    for (int bank = 0; bank < BANKS; ++bank) {
        if (device->target_bank == ALL_BANKS || device->target_bank == bank) {
            memcpy(device->fir_filter[bank][unit - 1][block - 1], packet + 2, FIR_BLOCK_SIZE);
        }
    }
    unlock();
    return 0;
}

/* The delay crosses the boundary big-endian both ways; the wrapper swaps it. */
EXPORT uint32_t GetVendorDelay(const char *name, uint16_t *delay)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *delay = big_endian16(device->delay);
    unlock();
    return 0;
}

EXPORT uint32_t SetVendorDelay(const char *name, uint16_t delay)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    device->delay = from_big_endian16(delay);
    unlock();
    return 0;
}

EXPORT uint32_t GetVendorEQValue(const char *name, int8_t *values)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    memcpy(values, device->eq, EQ_BANDS);
    unlock();
    return 0;
}

EXPORT uint32_t SetVendorEQValue(const char *name, uint8_t band, int8_t gain)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if (band >= EQ_BANDS) {
        unlock();
        return ERR_PARAMETER;
    }
    device->eq[band] = gain;
    unlock();
    return 0;
}

EXPORT uint32_t SetVendorEQValueAll(const char *name, const int8_t *values)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    memcpy(device->eq, values, EQ_BANDS);
    unlock();
    return 0;
}

/* 1 keeps the working values, 0 reverts them to the last kept ones. */
EXPORT uint32_t SetVendorEQSetting(const char *name, uint8_t apply)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    if (apply == 1) {
        memcpy(device->eq_saved, device->eq, EQ_BANDS);
    } else if (apply == 0) {
        memcpy(device->eq, device->eq_saved, EQ_BANDS);
    } else {
        unlock();
        return ERR_PARAMETER;
    }
    unlock();
    return 0;
}

EXPORT uint32_t GetVendorHostMac(const char *name, uint8_t *mac)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    memcpy(mac, device->host_mac, sizeof device->host_mac);
    unlock();
    return 0;
}

/* Addresses are 32-bit numbers with the first octet in the most significant byte. */
EXPORT uint32_t GetVendorHostIP(const char *name, uint8_t *ip_mode, uint32_t *auto_ip, uint32_t *manual_ip, uint32_t *mask, uint32_t *gateway)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    *ip_mode = device->host_ip_mode;
    *auto_ip = device->host_auto_ip;
    *manual_ip = device->host_manual_ip;
    *mask = device->host_mask;
    *gateway = device->host_gateway;
    unlock();
    return 0;
}

/* Mode 0 switches to the automatic address; mode 1 sets the manual address, mask and gateway. */
EXPORT uint32_t SetVendorHostIP(const char *name, uint8_t ip_mode, uint32_t manual_ip, uint32_t mask, uint32_t gateway)
{
    struct device *device;
    if ((device = lock_device(name)) == NULL) {
        return ERR_NO_DEVICE;
    }
    device->host_ip_mode = ip_mode;
    if (ip_mode != 0) {
        device->host_manual_ip = manual_ip;
        device->host_mask = mask;
        device->host_gateway = gateway;
    }
    unlock();
    return 0;
}
