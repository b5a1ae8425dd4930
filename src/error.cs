namespace LanraVio
{
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

using System.Xml.XPath;
using System.Xml.Xsl;
using System.Diagnostics;



public class error
{

	public static StreamWriter debugfile;
	public static StreamWriter genlogfile;
	[ThreadStatic] static bool inlogerror;	// log is handling its own failure: opendebug must not call log again

		
	public error()
	{
	}
	
	public static int opengenlog(string filename, bool append)
	{
	int result=0;
	
		
		try
		{
			genlogfile=new StreamWriter(filename,append);
		}
		catch(Exception e)
		{
				result=1;
				log("opengenlog "+filename+" , append="+append+"\r\n"+ e.Message,"error-net.log");
				
		}
		
	return result;
	}
	
	
	public static void writetogenlog (string text)
	{
		try
		{
			genlogfile.WriteLine(text);
		}
		catch{}
	}
	
	
	
	
	public static void closegenlog()
	{
			genlogfile.Close();
	}
	
	
	
	
	
	
	// a general log function with datetime
	
	public static void log(string errortxt, string filename)
	{
		string logspath;
		string lpath;
			try
			{
			
			logspath=Setup.logspath;
			
			lpath=logspath+ "\\" + filename;
			
			if (filename.IndexOf("\\")>0) {lpath=filename;}
			
			using (StreamWriter of=new StreamWriter(lpath,true))
			{
			
					if (filename.IndexOf("error-net.log")>-1) 
					{
					of.WriteLine("-------------------- ");
					of.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
					}
			of.WriteLine(errortxt);
			of.Close();
			}
			}
			catch(Exception e)
			{
			
			inlogerror=true;
			opendebug("error-netERR.log");
			writedebug(e.Message+e.StackTrace+"\r\nError:"+errortxt);closedebug();
			inlogerror=false;
				
				
				if (e.Message.IndexOf("Could not find a part of")>-1)
				{
					try
					{
					Directory.CreateDirectory(Setup.logspath);
					
					logspath=Setup.logspath;
					Directory.CreateDirectory(logspath+"\\temp");
					
					lpath=logspath  + "\\" + filename;

					if (filename.IndexOf("\\")>0) {lpath=filename;}
					
					using (StreamWriter of=new StreamWriter(lpath,true))
					{
					
						if (filename=="error-net.log")
						{
						of.WriteLine("----------------- ");
						of.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
						}
					
					of.WriteLine(errortxt);
					of.Close();
					}
				
					}
					catch(Exception e1)
					{
					MessageBox.Show(e1.Message,"Error");
						if (e1.Message.IndexOf("Could not find a part of")>-1)
						{
							Setup.logspath="C:\\gpslog";
						}
					}
				}
			}
	}
	
	public static void writetolog (string filename,string text, bool withdate)
	{
			string logspath=Setup.logspath;
			string lpath=logspath+ "\\" + filename;
			using (StreamWriter of=new StreamWriter(lpath,true))
			{
			
			if (withdate)
				{
				of.WriteLine("------------------------------------");
				of.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
				}
			of.WriteLine(text);
			of.Close();
			}
	}
	
	public static void opendebug(string filename)
	{
	try
	{
		string logspath=Setup.logspath;
		string lpath=logspath+ "\\" + filename;
		debugfile=new StreamWriter(lpath,true);
		debugfile.AutoFlush=true;
		debugfile.WriteLine(DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
		debugfile.WriteLine(Environment.OSVersion.VersionString);
	}
	catch(Exception e)
	{
		if (e.Message.IndexOf("Could not find a part of")>-1)
			{
			Directory.CreateDirectory(Setup.logspath);
			}
		else if (!inlogerror) log(e.Message+"\n"+e.StackTrace,"error-net.log");
	}
	}
	
	public static void writedebug(string text)
	{
		if (debugfile==null) {opendebug("debug.log");}
		
		if (debugfile!=null)debugfile.WriteLine(DateTime.Now.ToLongTimeString() +" - "+ text);
	}
	
	public static void closedebug()
	{
		if (debugfile!=null)
		{
			debugfile.Close();
			debugfile=null;
		}
	}
	
}
}
namespace LanraVio.Properties
{
	// settings holder for .Net Framework ver 4
    using System.CodeDom.Compiler;

    [GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
