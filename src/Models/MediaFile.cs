/*
 * Describes one picked media file: its name, preview and full paths, media type and selection
 * value.
 */
using System;
using RalriVio.Enums;
namespace RalriVio.Models
{
    public class MediaFile
    {
        public string FileName { get;set; }
        public string PreviewPath { get;set; }
        public string Path { get;set; }
        public MediaFileType Type {get;set; }
        public MediaSelected mediaSelected { get; set;}
    }

    
}
