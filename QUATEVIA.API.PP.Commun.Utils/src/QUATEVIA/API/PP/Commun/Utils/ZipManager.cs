/*
 * Builds and reads multi-volume, Zip64-capable archives through ZipForge, using properties set
 * beforehand. ZipFolder packs the files under FolderToZip, Zip packs the paths collected by
 * AddFileToZip in the shared LOF list, and Unzip extracts ZipFileName into OutputFolder. Each
 * operation creates its own ZipForge instance and closes and disposes it in a finally block, so no
 * archive stays open between calls. ZipFileName must be set before either packing method, and
 * files must be queued before calling Zip.
 */
using System;
using System.Collections;
using System.IO;
using ComponentAce.Compression.ZipForge;
using ComponentAce.Compression.Archiver;

namespace QUATEVIA.API.PP.Commun.Utils
{
	/// <summary>
	/// Class de gestion du ZIP
	/// </summary>
	public class ZipManager
	{

		#region VARIABLES GLOBALS

		private const long DEFAULT_MAX_SIZE = 2147483648; //2GO

		private string  zipname;
		private string  folder2zip;
		private	long    volumesize;
		/// <summary>
		/// Holds full paths queued by AddFileToZip and read by Zip. Zip does not empty it, so
		/// entries stay for later calls until EmptyLOF runs.
		/// </summary>
		private ArrayList LOF;
		private string  destfolder;

		#endregion

		#region PROPRIETES DE LA CLASSE

		/// <summary>
		/// Constructeur
		/// </summary>
		public ZipManager()
		{
			// Properties start as empty strings because the packing methods compare ZipFileName
			// with string.Empty.
			ZipFileName    = string.Empty;
			FolderToZip    = string.Empty;
			LOF            = new ArrayList();
			OutputFolder   = string.Empty;
		}

		/// <summary>
		/// Nom du fichier zip créé
		/// </summary>
		public string ZipFileName
		{
			get{ return zipname; }
			set{ zipname = value; }
		}

		/// <summary>
		/// Nom du dossier à zipper
		/// </summary>
		public string FolderToZip
		{
			get{ return folder2zip; }
			set{ folder2zip = value; }
		}

		/// <summary>
		/// Nom du dossier ou seront décompressés les fichiers
		/// </summary>
		public string OutputFolder
		{
			get{ return destfolder; }
			set{ destfolder = value;}
		}

		#endregion

		#region FUNCTIONS DE GESTION DU ZIP

		/// <summary>
		/// Zip un dossier au complet
		/// </summary>
		public void ZipFolder()
		{
			ZipForge Zip = new ZipForge();
			
			try
			{
				if(ZipFileName==string.Empty)
					throw new Exception("Veuillez donner un nom au ZIP.");

				// Directory.Exists also returns false for an empty FolderToZip, so an unset folder
				// is rejected here.
				if(! Directory.Exists(FolderToZip))
					throw new Exception("Le dossier à zipper n'existe pas !");

				//suppression du zip s'il existe déja
				File.Delete(ZipFileName);

				//definition du fichier zip
				Zip.FileName   = ZipFileName;

				//ouverture du zip
				Zip.OpenArchive(FileMode.Create);

				//definition du taux de compression
				Zip.CompressionLevel = CompressionLevel.Normal;

				//definition du dossier interne la ou les chemins debutront 
				Zip.BaseDir = FolderToZip;

				//creation de zip plus grand que 4Go
				Zip.Zip64Mode = Zip64Mode.Auto;
				
				//pas de sauvegarde du chemin absolu
				Zip.Options.StorePath = StorePathMode.NoPath;
				
				//definition du mode en multi-volume afin d'autoriser les gros fichiers
				Zip.SpanningMode = SpanningMode.Spanning;

				//definition des options de naming
				//désactivation du mode avancé
				Zip.SpanningOptions.AdvancedNaming = false;

				Zip.AddFiles("*.*");

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				//fermeture du zip
				Zip.CloseArchive();
				Zip.Dispose();
			}
		}

		/// <summary>
		/// Vide la liste des fichiers a zipper (LOF)
		/// </summary>
		public void EmptyLOF()
		{
			try
			{
				LOF.Clear();
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Ajout d'un fichier à zipper dans la liste LOF
		/// </summary>
		/// <param name="FileName">Nom du fichier avec chemin complet</param>
		public void AddFileToZip(string FileName)
		{
			// The existence check runs when the path is queued. Zip checks again because the file
			// can be removed before the archive is built.
			try
			{
				//teste si le fichier existe bien
				if(!File.Exists(FileName))
					throw new FileNotFoundException();
				else
				LOF.Add(FileName);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		///  Zipe tous les fichierc dont la liste est dans LOF
		/// </summary>
		public void Zip()
		{
			// Unlike ZipFolder, this method sets its options before OpenArchive and groups the
			// additions between BeginUpdate and EndUpdate, so a failure partway can be cancelled
			// as one batch.
			ZipForge Zip = new ZipForge();
			try
			{
				if(ZipFileName==string.Empty)
					throw new Exception("Veuillez donner un nom au ZIP.");

				//suppression du zip s'il existe déja
				File.Delete(ZipFileName);

				//definition des options de zip
				Zip.FileName   = ZipFileName;
				//definition du taux de comrpession
				Zip.CompressionLevel = CompressionLevel.Normal;
				//zip>4Go
				Zip.Zip64Mode = Zip64Mode.Auto;
				//pas de sauvegarde du chemin absolu
				Zip.Options.StorePath = StorePathMode.NoPath;
				//gestion volume multiple pour les gros fichiers
				Zip.SpanningMode = SpanningMode.Spanning;
				//desactivation du mode avance
				Zip.SpanningOptions.AdvancedNaming = false;

				//ouverture du zip
				Zip.OpenArchive();

				//initialisation 
				Zip.BeginUpdate();

				//zipage de l'objet
				foreach(string file in LOF)
				{
					if(File.Exists(file))
					{
						// BaseDir is switched to each file's own folder before the file is added
						// by name, so files from different folders end up side by side. For
						// example, C:\a\x.txt and then C:\b\y.txt give the entries x.txt and
						// y.txt.
						FileInfo fi = new FileInfo(file);
						Zip.BaseDir = fi.DirectoryName;
						Zip.AddFiles(fi.Name);
					}
					else
						throw new FileNotFoundException();
				}

				//validation du zipage
				Zip.EndUpdate();
			
			}
			catch (Exception ex)
			{
				//annulation du zipage en cours
				Zip.CancelUpdate();
				// Pending additions are cancelled before the exception is passed on.
				throw ex;

			}
			finally
			{
				//fermeture du zip
				Zip.CloseArchive();
				Zip.Dispose();
			}
		}

		/// <summary>
		/// Dezipe un zip dans le repertoire specifie dans la propriété OutputFolder
		/// </summary>
		public void Unzip()
		{
			ZipForge Zip = new ZipForge();
			// Directory.CreateDirectory also creates any missing parent folders, so OutputFolder
			// exists before the archive is opened.
			try
			{
                        
				//test de l'existence du repertoire de sortie
				if(! Directory.Exists(OutputFolder) )
					Directory.CreateDirectory(OutputFolder);

				//definition du zip a ouvrir
				Zip.FileName = ZipFileName;

				//ouverture du zip
				Zip.OpenArchive();

				//definition du dossier de sortie
				Zip.BaseDir = OutputFolder;

				//sans l'option true un fichier zip2.zip sera decompressé dans deux dossier
				//out\zip2 et out\zip2(1)
				Zip.Options.CreateDirs = false;

				//extraction
				Zip.ExtractFiles("*.*");

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				//fermeture du zip
				Zip.CloseArchive();
				// Closing and disposing in finally releases the archive file whether extraction
				// succeeds or throws.
				Zip.Dispose();
			}
		}	

		#endregion
	}
}
