/*
 * Holds one knowledge entry or directory as public fields; KeyWord and Version start empty, not
 * null.
 */
using System;

namespace LiveChat.Entities
{
	public class KnowledgeClass
	{
		public int DirectoryId;
		public bool IsDirectory;
		public string Title;
		public string KeyWord="";
		public string Version="";
		public string Content;
		public int   MyId;
		public bool IsPrivate;
        public KnowledgeClass()
        { }
	}
}
