/* Stand-in for DBADll.dll (see ../DBADll.c): the transfer file of a till (UmlaDBA); the program
   only initialises it, the records are read through the managed file DB. */
static char umla_file[260];

DBAEXPORT int UMLADBA_Init(const char *file)
{
    if (!file || !file[0]) return 0;
    dba_strcpy(umla_file, sizeof umla_file, file);
    return 1;
}
