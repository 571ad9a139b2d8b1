using System;
using Ixrodex.BolUtils.BolPrinter.Objects;
using Ixrodex.BolUtils.Printable;


namespace BolPrinter
{
	static class Program
	{
		// ///////////////////////////////////////////////////////////////////////////
		// TO CHANGE ON REQUEST
		// --------
		// Test constants
		private const bool DO_TESTS_AND_EXIT_WHEN_DEBUG_MODE = false;
		private const string PRINT_TEST_TEMPLATE					= "Cards.PelvoNo.Season";
		private const int PRINT_TEST_LOCATION_ID1					= 5047;
		private const int PRINT_TEST_LOG_ID1						= 43116203;
		private const int PRINT_TEST_LOCATION_ID2					= 0;
		private const int PRINT_TEST_LOG_ID2						= 0;
		private const bool PRINT_TEST_PRINT_PRICE					= false;
		private const string PRINT_TEST_USER						= "example_test_user";
		private const string PRINT_TEST_PASS						= "<TEST_PASSWORD>";
		private const int PRINT_TEST_FORCED_EVENTS_COUNT			= 0;
		private const string PRINT_TEST_BGIMAGE						= "";
		public const bool DO_AUTO_AUTH_WHEN_DEBUG_MODE			= true;
		public const string AUTO_AUTH_USER						= "example_auto_user";
		public const string AUTO_AUTH_PASS						= "<AUTO_AUTH_PASSWORD>";
		// ///////////////////////////////////////////////////////////////////////////

		// It is private so that it can be invoked with Reflection only
		private static void DoTests()
		{
			PrintTestCard();
		}

		private static void PrintTestCard()
		{
			Model model = new Model();

			bool success = Ixrodex.BolUtils.BolPrinter.Helpers.PrintTester.Print(model,
				PRINT_TEST_USER, PRINT_TEST_PASS, PRINT_TEST_TEMPLATE,
				PRINT_TEST_LOCATION_ID1, PRINT_TEST_LOG_ID1, "PDFCreator", printPrice: PRINT_TEST_PRINT_PRICE, backgroundImage: PRINT_TEST_BGIMAGE,
				useLandscapeOrientation: true, forcedOtherLocationId: PRINT_TEST_LOCATION_ID2,
				forcedOtherEmissionId: PRINT_TEST_LOG_ID2, forcedEventsCount: PRINT_TEST_FORCED_EVENTS_COUNT
			);
			if(success == false)
			{
				string message = string.Format("Impossibile stampare con la classe '{0}'", PRINT_TEST_TEMPLATE);
				throw new Exception(message);
			}
		}

		private static void RunApplication()
		{
			System.Windows.Forms.Application.Run(new MainForm(new Model()));
		}

		private static void Run()
		{
#if DEBUG
			if(DO_TESTS_AND_EXIT_WHEN_DEBUG_MODE)
			{
				typeof(Program).GetMethod("DoTests", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
				return;
			}
#endif
			RunApplication();
		}

		/// <summary>
		/// Punto di ingresso principale dell'applicazione.
		/// </summary>
		[STAThread]
		static void Main()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			Run();
		}
	}
}
