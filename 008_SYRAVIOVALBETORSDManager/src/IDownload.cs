/*
 * Callback contract a downloader uses: a last-modified check, delivery of decoded content, begin
 * and end notices, and parent-tag matching.
 */
using System;
using System.Text;

namespace SYRAVIO.VALBETOR.SDManager
{
	internal interface IDownload
	{
		bool CheckLastModifytime( DateTime LastModifytime );
		void SetDownResult( Encoding ContentEncoding, string Result );
		void BeginDownload( HttpDownLoad objHttpDownLoad );
		void EndDownload( HttpDownLoad objHttpDownLoad );
		bool IsTask( int ParentTaskTag );
	}
}
