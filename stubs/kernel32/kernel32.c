/*
 * Stand-in for the Windows API's kernel32.dll GetVolumeInformation, which CReg calls for the
 * volume serial number. Mono maps kernel32.dll to its own symbols, so this library is loaded
 * through LD_PRELOAD. The serial number is the id of the root file system (statvfs of "/",
 * f_fsid cut to 32 bits); the other outputs are left as they are.
 */
#include <stdint.h>
#include <sys/statvfs.h>

long GetVolumeInformation(const char *pathName, char *volumeNameBuffer, uint32_t volumeNameSize,
                          uint32_t *volumeSerialNumber, uint32_t *maximumComponentLength,
                          uint32_t *fileSystemFlags, char *fileSystemNameBuffer,
                          uint32_t fileSystemNameSize)
{
    struct statvfs root;
    if (statvfs("/", &root) != 0)
        return 0;
    *volumeSerialNumber = (uint32_t)root.f_fsid;
    return 1;
}
