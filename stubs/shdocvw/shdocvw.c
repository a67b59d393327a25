/*
 * shdocvw.c - stand-in for Internet Explorer's shdocvw.dll, of which the main program calls only
 * the organise-favourites dialog (007 UI/MainForm.Commands.cs, menu 收藏 -> 整理收藏夹). That dialog is
 * part of the browser host that stubs/IE stands in for and is not rebuilt: no dialog is shown,
 * the favourites folder stays as it is, and the call answers as the dialog does when the user
 * closes it (TRUE). Built with gcc into libshdocvw.so; Mono maps "shdocvw.dll" to it.
 *
 *   int DoOrganizeFavDlg(void *hWnd, const char *lpszRootFolder)
 */
int DoOrganizeFavDlg(void *hWnd, const char *lpszRootFolder)
{
	(void)hWnd;
	(void)lpszRootFolder;
	return 1;
}
