/* Stand-in for the ad SDK's native library: GetToken answers that no token is there. */
/* C# bool from DllImport marshals as a 4-byte Win32 BOOL, so this returns an int. */
int GetToken(const char *str)
{
    (void)str;
    return 0;
}
