/*
 * Builds a student detail page whose tap recognizers turn a tapped item's view model into a
 * navigation message. Each command copies fields from its parameter into a Query_PDF, wraps it in
 * a _Key tagged EnumNav.Student_List with a target RPage, and sends it through
 * WeakReferenceMessenger.Default. Whatever receives that message does the navigating. The
 * recognizers are static fields, built once and shared by every instance of the page. The
 * exception is tapOtherVideoItem, which builds a new recognizer on each call.
 */
using Acr.UserDialogs;
using CommunityToolkit.Mvvm.Messaging;
using Mopups.Services;
using LorvaRel.Objects.VM.Student;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using LorvaRel.Objects;
using RalriVio.Helpers;

namespace RalriVio.Pages.Parent;

[QueryProperty(nameof(ID), nameof(ID))]
public partial class StudentDetailPage : ContentPage
{
    /// <summary>
    /// The student's ID when the page is opened by a query; the page model gets the student
    /// itself.
    /// </summary>
    public string ID { get; set; }

    /// <summary>
    /// InitializeComponent must run first so the controls declared in XAML exist. Shell assigns ID
    /// through the QueryProperty attribute only after the constructor returns.
    /// </summary>
    public StudentDetailPage()
    {
        InitializeComponent();
    }

    private sealed partial class DetailHelper
    {
        public DetailHelper()
        {
        }
    }

    private sealed partial class nb
    {
        public nb()
        {
        }
    }

  /// <summary>
  /// The command parameter is a StudentPDFVM. IsPDFStudent picks the target page, the PDF reader
  /// when true and the description page otherwise. The same name, ID and GUID are sent in both
  /// cases.
  /// </summary>
  static TapGestureRecognizer tapItem = new TapGestureRecognizer { Command = new Command<StudentPDFVM>((pdf) =>
  {
    if (pdf.IsPDFStudent)
    {
      WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.PDFReader_Page, new Query_PDF()
      {
        StudentName = pdf.StudentName,
        StudentID = pdf.StudentID,
        PDFFilesGUID = pdf.PDFFilesGUID,
      }));
    }
    else
    {
      WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.PDFDescription_Page, new Query_PDF()
      {
        StudentName = pdf.StudentName,
        StudentID = pdf.StudentID,
        PDFFilesGUID = pdf.PDFFilesGUID,
      }));
    }
  }) };

  /// <summary>
  /// Always opens the PDF reader. Here the name comes from Student_Name and the GUID from FileGUID.
  /// </summary>
  static TapGestureRecognizer tapMyCloudItem = new TapGestureRecognizer { Command = new Command<MyCloudFilesVM>((_cloudVM) =>
  {
      WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.PDFReader_Page, new Query_PDF()
      {
        StudentName = _cloudVM.Student_Name,
        StudentID = _cloudVM.StudentID,
        PDFFilesGUID = _cloudVM.FileGUID,
      }));
  }) };

  static TapGestureRecognizer tapVideoItem = new TapGestureRecognizer { Command = new Command<StudentVideoVM>((vm) =>
  {
      // No uploaded ID means null, empty or Guid.Empty in string form. Then the local
      // StudentVideoGUID is sent with option "Students". Otherwise the uploaded ID is sent with
      // "CloudStudents".
      if (string.IsNullOrEmpty(vm.UploadedS3FileID) || vm.UploadedS3FileID == Guid.Empty.ToString())
        WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.PDFDescription_Page, new Query_PDF()
        {
          StudentName = vm.StudentName,
          StudentID = vm.StudentID,
          PDFFilesGUID = vm.StudentVideoGUID,
          Options = new string[] { "Students" }
        }));
      else
        WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.PDFDescription_Page, new Query_PDF()
        {
          StudentName = vm.StudentName,
          StudentID = vm.StudentID,
          PDFFilesGUID = vm.UploadedS3FileID,
          Options = new string[] { "CloudStudents" }
        }));
  }) };


  /// <summary>
  /// The returned recognizer captures enumTool. OtherVideo1 to OtherVideo3 go to the YouTube page
  /// and OtherVideo4 goes to the browser page. Any other value sends nothing.
  /// </summary>
  static TapGestureRecognizer tapOtherVideoItem(EnumTool enumTool) => new TapGestureRecognizer { Command = new Command<StudentVideoVM>((v) =>
  {
    switch (enumTool)
    {
        case EnumTool.OtherVideo1:
        case EnumTool.OtherVideo2:
        case EnumTool.OtherVideo3:
          // Only the tool number and StudentVideoFileLocation are passed, with no student name or
          // ID.
          WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.LorvaRel_Tools_YouTube, new Query_PDF()
          {
            LorvaRel_Tools_Player = Convert.ToInt32(enumTool),
            YouTubeURL = v.StudentVideoFileLocation
          }));
          break;
        case EnumTool.OtherVideo4:
          WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.LorvaRel_Tools_Browser, new Query_PDF()
          {
            LorvaRel_Tools_Player = Convert.ToInt32(enumTool),
            YouTubeURL = v.StudentVideoFileLocation
          }));
          break;
    }
  }) };




  /// <summary>
  /// Opens the issue tool with two options, an empty string followed by "Edit".
  /// </summary>
  static TapGestureRecognizer tapIssueItem = new TapGestureRecognizer { Command = new Command<StudentVideoVM>((v) =>
   {
        WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.Student_IssueTool_Page, new Query_PDF()
        {
          StudentName = v.StudentName,
          StudentID = v.StudentID,
          PDFFilesGUID = v.StudentVideoGUID,
          Options = new string[] { "", "Edit" }
        })); ;
   }) };

  /// <summary>
  /// Opens the tests page with the single option "Edit".
  /// </summary>
  static TapGestureRecognizer tapTestItem = new TapGestureRecognizer { Command = new Command<StudentVideoVM>((v) =>
   {
        WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.Student_Tests_Page, new Query_PDF()
        {
          StudentName = v.StudentName,
          StudentID = v.StudentID,
          PDFFilesGUID = v.StudentVideoGUID,
          Options = new string[] { "Edit" }
        }));
   }) };

  /// <summary>
  /// Unlike tapVideoItem, this sends UploadedS3FileID with "CloudStudents" without checking whether
  /// it is empty.
  /// </summary>
  static TapGestureRecognizer tapCloudVideoItem  = new TapGestureRecognizer { Command = new Command<StudentVideoVM>((vm) =>
  {
      WeakReferenceMessenger.Default.Send(new _Key(EnumNav.Student_List, RPage.PDFDescription_Page, new Query_PDF()
      {
        StudentName = vm.StudentName,
        StudentID = vm.StudentID,
        PDFFilesGUID = vm.UploadedS3FileID,
        Options = new string[] { "CloudStudents" }
      }));
  }) };
}
