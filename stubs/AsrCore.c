/* A plain stand-in for AsrCore.dll, the native library of an ASRock industrial board's driver,
 * which no machine here has. It is not the board: it keeps an LCD backlight level (0 to 10) and
 * SIO GPIO ports 0 to 7 of eight pins each (PortPin = port * 10 + pin) in a text file, named by
 * ASRCORE_STATE or else AsrCore.state in the working folder, read at AsrLibDllInit and written at
 * AsrLibDllUnInit. Its entry points are those that src/LightDevice.cs declares. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

enum { PORTS = 8, PINS = 8, BACKLIGHT_MAX = 10, BACKLIGHT_START = 5 };
enum { GPIO_INPUT_LOW = 4, GPIO_OUTPUT_LOW = 16, GPIO_OUTPUT_HIGH = 32 };
enum { LCDBRCTL_UP = 0, LCDBRCTL_DOWN = 1 };
enum {
    ERRLIB_SUCCESS = 0,
    ERRLIB_DLL_NOT_INIT = 0x100,
    ERRLIB_INVALID_PARAMETER = 0x105,
    ERRLIB_INVALID_ID = 0x106,
    ERRLIB_ARRAY_LENGTH_INSUFFICIENT = 0x108
};

static const uint64_t version[4] = { 1, 0, 0, 1 };

typedef struct { int Pin; int Value; } SSCORE_GPIO_VALUE;

static int initialised, last_error, backlight, pins[PORTS][PINS];

static const char *state_path(void)
{
    const char *path = getenv("ASRCORE_STATE");
    return path ? path : "AsrCore.state";
}

/* Sets the last error and returns the call's result: true only for ERRLIB_SUCCESS. */
static int result(int code)
{
    last_error = code;
    return code == ERRLIB_SUCCESS;
}

static int *pin_of(int port_pin)
{
    int port = port_pin / 10, pin = port_pin % 10;
    return port_pin >= 0 && port < PORTS && pin < PINS ? &pins[port][pin] : NULL;
}

void AsrLibDllGetVersion(uint64_t *major, uint64_t *minor, uint64_t *release, uint64_t *build)
{
    *major = version[0];
    *minor = version[1];
    *release = version[2];
    *build = version[3];
}

int AsrLibDllInit(void)
{
    FILE *state = fopen(state_path(), "r");
    int port, index, port_pin, value, *pin;
    backlight = BACKLIGHT_START;
    for (port = 0; port < PORTS; port++)
        for (index = 0; index < PINS; index++)
            pins[port][index] = GPIO_INPUT_LOW;
    if (state) {
        if (fscanf(state, "backlight %d", &backlight) != 1)
            backlight = BACKLIGHT_START;
        while (fscanf(state, "%d %d", &port_pin, &value) == 2)
            if ((pin = pin_of(port_pin)))
                *pin = value;
        fclose(state);
    }
    initialised = 1;
    return result(ERRLIB_SUCCESS);
}

int AsrLibDllUnInit(void)
{
    FILE *state;
    int port, pin;
    if (!initialised)
        return result(ERRLIB_DLL_NOT_INIT);
    initialised = 0;
    state = fopen(state_path(), "w");
    if (state) {
        fprintf(state, "backlight %d\n", backlight);
        for (port = 0; port < PORTS; port++)
            for (pin = 0; pin < PINS; pin++)
                fprintf(state, "%d %d\n", port * 10 + pin, pins[port][pin]);
        fclose(state);
    }
    return result(ERRLIB_SUCCESS);
}

int AsrLibDllGetLastError(void)
{
    return last_error;
}

int AsrLibGetSioGpioGroup(int Port, SSCORE_GPIO_VALUE *Values, int *PinCount)
{
    int pin;
    if (!initialised)
        return result(ERRLIB_DLL_NOT_INIT);
    if (Port < 0 || Port >= PORTS)
        return result(ERRLIB_INVALID_ID);
    if (*PinCount < PINS) {
        *PinCount = PINS;
        return result(ERRLIB_ARRAY_LENGTH_INSUFFICIENT);
    }
    for (pin = 0; pin < PINS; pin++) {
        Values[pin].Pin = Port * 10 + pin;
        Values[pin].Value = pins[Port][pin];
    }
    *PinCount = PINS;
    return result(ERRLIB_SUCCESS);
}

int AsrLibSetSioGpioValue(int PortPin, int value)
{
    int *pin = pin_of(PortPin);
    if (!initialised)
        return result(ERRLIB_DLL_NOT_INIT);
    if (!pin)
        return result(ERRLIB_INVALID_ID);
    if (value != GPIO_OUTPUT_LOW && value != GPIO_OUTPUT_HIGH)
        return result(ERRLIB_INVALID_PARAMETER);
    *pin = value;
    return result(ERRLIB_SUCCESS);
}

int AsrLibSetLcdBacklight(int Cmd)
{
    int level = Cmd == LCDBRCTL_UP ? backlight + 1 : backlight - 1;
    if (!initialised)
        return result(ERRLIB_DLL_NOT_INIT);
    if (Cmd != LCDBRCTL_UP && Cmd != LCDBRCTL_DOWN)
        return result(ERRLIB_INVALID_PARAMETER);
    if (level >= 0 && level <= BACKLIGHT_MAX) {
        backlight = level;
        fprintf(stderr, "AsrCore stand-in: backlight %d/%d\n", backlight, BACKLIGHT_MAX);
    }
    return result(ERRLIB_SUCCESS);
}
