/*
 * Converts optional unsigned-integer settings from a staged record into enum values, with one
 * static reader class per enum type and the same two entry points in each. Read asks the record
 * reader for the field's uint. It passes on any failure message unchanged, turns an absent value
 * into a successful empty result, and otherwise casts the number to the enum. ReadNotNull calls
 * Read first and adds one rule: an absent value becomes a failure whose message names the field.
 * No state is kept between calls, so the readers can be called in any order and any number of
 * times.
 */
using System.Collections.Generic;

using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.Gulliver;
using Belridor.PCDesigner.SystemSyncCommon;


namespace Belridor.PCDesigner.StagedEnums {
			/// <summary>
			/// Sets the pattern that every reader below repeats; only the enum type differs, so a
			/// change to the shape of Read or ReadNotNull here must be copied to all thirteen
			/// classes to keep them behaving alike.
			/// </summary>
			public static class FadeTypeReader {
				/// <summary>
				/// Returns one of three outcomes: the record reader's failure, a success holding
				/// null when the field has no value, or a success holding the cast enum value.
				/// </summary>
				public static DataResult<FadeType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					// The field is always fetched as a uint, whatever the enum's underlying type;
					// the lookup itself and any error text come from the record reader.
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					// Checked before Value so that a failed lookup is never mistaken for an absent
					// field; the failure is rewrapped for the enum type with its message kept word
					// for word.
					if (result.Successful == false) {
						return DataResult<FadeType?>.Fail(result.ErrorMessage);
					}

					// An absent value counts as a success, not an error, so optional settings pass
					// through as empty; ReadNotNull is the only place where absence becomes a
					// failure.
					if(result.Value == null) {
						return DataResult<FadeType?>.Success(null );
					} else {
						 // A plain enum cast with no check here against the enum's named members,
						 // so a stored 7 yields (FadeType)7 whether or not a member is declared
						 // with that number.
						 return DataResult<FadeType?>.Success((FadeType)result.Value );
					}
				}

				/// <summary>
				/// Builds on Read, so a lookup failure is reported before the null check is
				/// reached; the diagnostic collector is handed through to Read unchanged.
				/// </summary>
				public static DataResult<FadeType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<FadeType?> result = Read(reader, fieldName, diagnosticCollector);

					// Forwarding the message keeps the record reader's wording, so a failed lookup
					// shows the same text whether the caller used Read or ReadNotNull.
					if (result.Successful == false) {	
						return DataResult<FadeType>.Fail(result.ErrorMessage);
					}

					FadeType returnValue;
					// HasValue is true here exactly when Read found a number, so GetValueOrDefault
					// on the next line never falls back to the enum's default on this branch.
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						// For a field named Fade the text reads: Unable to fetch valid uint value
						// for field Fade and exception details are field is null. Nothing is
						// thrown; the text travels only inside the failure result.
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<FadeType>.Fail(exceptionDetails  );
					}	
									
					// Reached only from the HasValue branch, since the other branch has already
					// returned a failure.
					return DataResult<FadeType>.Success(returnValue);
				}
			}

			/// <summary>
			/// Same flow as FadeTypeReader, for FrequencyFiltering; a field holding 0 comes back as
			/// a success with (FrequencyFiltering)0, which is distinct from an absent field that
			/// comes back as a success with null.
			/// </summary>
			public static class FrequencyFilteringReader {
				public static DataResult<FrequencyFiltering?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<FrequencyFiltering?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<FrequencyFiltering?>.Success(null );
					} else {
						 return DataResult<FrequencyFiltering?>.Success((FrequencyFiltering)result.Value );
					}
				}

				/// <summary>
				/// Trace for a missing field: Read returns a success with null, the Successful
				/// check passes, HasValue is false, and the result is a failure naming fieldName.
				/// </summary>
				public static DataResult<FrequencyFiltering> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<FrequencyFiltering?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<FrequencyFiltering>.Fail(result.ErrorMessage);
					}

					FrequencyFiltering returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<FrequencyFiltering>.Fail(exceptionDetails  );
					}	
									
					return DataResult<FrequencyFiltering>.Success(returnValue);
				}
			}

			/// <summary>
			/// Only the target enum changes here; the uint lookup, null handling and failure text
			/// match the other readers.
			/// </summary>
			public static class HeldButtonActionTypeReader {
				public static DataResult<HeldButtonActionType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<HeldButtonActionType?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<HeldButtonActionType?>.Success(null );
					} else {
						 // The nullable uint is converted straight to the enum; the null case has
						 // already returned above, so the lifted conversion always has a number to
						 // work with here.
						 return DataResult<HeldButtonActionType?>.Success((HeldButtonActionType)result.Value );
					}
				}

				/// <summary>
				/// Suited to callers that must have a held-button action; callers that can treat
				/// absence as no setting can use Read and test for null themselves.
				/// </summary>
				public static DataResult<HeldButtonActionType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<HeldButtonActionType?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<HeldButtonActionType>.Fail(result.ErrorMessage);
					}

					HeldButtonActionType returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<HeldButtonActionType>.Fail(exceptionDetails  );
					}	
									
					return DataResult<HeldButtonActionType>.Success(returnValue);
				}
			}

			/// <summary>
			/// Follows the same two-step pattern for HvacChangeOverType: Read maps the uint, and
			/// ReadNotNull rejects absence.
			/// </summary>
			public static class HvacChangeOverTypeReader {
				public static DataResult<HvacChangeOverType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<HvacChangeOverType?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<HvacChangeOverType?>.Success(null );
					} else {
						 return DataResult<HvacChangeOverType?>.Success((HvacChangeOverType)result.Value );
					}
				}

				/// <summary>
				/// Three outcomes can reach the caller: the lookup's own failure text, the
				/// field-is-null failure text, or a success carrying the value.
				/// </summary>
				public static DataResult<HvacChangeOverType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<HvacChangeOverType?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<HvacChangeOverType>.Fail(result.ErrorMessage);
					}

					HvacChangeOverType returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<HvacChangeOverType>.Fail(exceptionDetails  );
					}	
									
					return DataResult<HvacChangeOverType>.Success(returnValue);
				}
			}

			/// <summary>
			/// No bit or range work is done on the number, so whatever uint the record holds
			/// becomes the HvacFanSpeeds value as it stands.
			/// </summary>
			public static class HvacFanSpeedsReader {
				public static DataResult<HvacFanSpeeds?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<HvacFanSpeeds?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<HvacFanSpeeds?>.Success(null );
					} else {
						 return DataResult<HvacFanSpeeds?>.Success((HvacFanSpeeds)result.Value );
					}
				}

				/// <summary>
				/// A stored 0 passes, because HasValue tests presence rather than the number
				/// itself; only a missing field fails here.
				/// </summary>
				public static DataResult<HvacFanSpeeds> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<HvacFanSpeeds?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<HvacFanSpeeds>.Fail(result.ErrorMessage);
					}

					HvacFanSpeeds returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<HvacFanSpeeds>.Fail(exceptionDetails  );
					}	
									
					return DataResult<HvacFanSpeeds>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for HvacFanType, with the same optional and strict entry points as every
			/// other class in this namespace.
			/// </summary>
			public static class HvacFanTypeReader {
				public static DataResult<HvacFanType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<HvacFanType?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<HvacFanType?>.Success(null );
					} else {
						 return DataResult<HvacFanType?>.Success((HvacFanType)result.Value );
					}
				}

				/// <summary>
				/// The failure text is built from fieldName alone, so the caller's own name for the
				/// field is what appears in the message.
				/// </summary>
				public static DataResult<HvacFanType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<HvacFanType?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<HvacFanType>.Fail(result.ErrorMessage);
					}

					HvacFanType returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<HvacFanType>.Fail(exceptionDetails  );
					}	
									
					return DataResult<HvacFanType>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for HvacMiscModes; like the others it converts one field per call and keeps
			/// nothing between calls.
			/// </summary>
			public static class HvacMiscModesReader {
				public static DataResult<HvacMiscModes?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<HvacMiscModes?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<HvacMiscModes?>.Success(null );
					} else {
						 return DataResult<HvacMiscModes?>.Success((HvacMiscModes)result.Value );
					}
				}

				/// <summary>
				/// Calling this twice for the same field asks the record reader twice, because the
				/// result of Read is never cached.
				/// </summary>
				public static DataResult<HvacMiscModes> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<HvacMiscModes?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<HvacMiscModes>.Fail(result.ErrorMessage);
					}

					HvacMiscModes returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<HvacMiscModes>.Fail(exceptionDetails  );
					}	
									
					return DataResult<HvacMiscModes>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for HvacSystemType; an error from GetUintValue, such as a value that cannot
			/// be read as a uint, is returned as a failure rather than as null.
			/// </summary>
			public static class HvacSystemTypeReader {
				public static DataResult<HvacSystemType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<HvacSystemType?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<HvacSystemType?>.Success(null );
					} else {
						 return DataResult<HvacSystemType?>.Success((HvacSystemType)result.Value );
					}
				}

				/// <summary>
				/// Returns a non-nullable result type, so callers on the success path get a
				/// HvacSystemType without a HasValue check of their own.
				/// </summary>
				public static DataResult<HvacSystemType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<HvacSystemType?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<HvacSystemType>.Fail(result.ErrorMessage);
					}

					HvacSystemType returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<HvacSystemType>.Fail(exceptionDetails  );
					}	
									
					return DataResult<HvacSystemType>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for IconPosition, shaped the same way as the readers above.
			/// </summary>
			public static class IconPositionReader {
				public static DataResult<IconPosition?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<IconPosition?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<IconPosition?>.Success(null );
					} else {
						 // The cast is the only step that depends on the enum type; everything
						 // before it is shared logic copied into each class.
						 return DataResult<IconPosition?>.Success((IconPosition)result.Value );
					}
				}

				/// <summary>
				/// Error text from a failed lookup is forwarded unchanged, so only a missing value
				/// produces the wording with the field name.
				/// </summary>
				public static DataResult<IconPosition> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<IconPosition?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<IconPosition>.Fail(result.ErrorMessage);
					}

					IconPosition returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<IconPosition>.Fail(exceptionDetails  );
					}	
									
					return DataResult<IconPosition>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for IntensityFadeDomain; the optional form is Read, and the form that
			/// requires a value is ReadNotNull.
			/// </summary>
			public static class IntensityFadeDomainReader {
				public static DataResult<IntensityFadeDomain?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<IntensityFadeDomain?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<IntensityFadeDomain?>.Success(null );
					} else {
						 return DataResult<IntensityFadeDomain?>.Success((IntensityFadeDomain)result.Value );
					}
				}

				/// <summary>
				/// For a field named Domain with no value, the failure reads: Unable to fetch valid
				/// uint value for field Domain and exception details are field is null.
				/// </summary>
				public static DataResult<IntensityFadeDomain> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<IntensityFadeDomain?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<IntensityFadeDomain>.Fail(result.ErrorMessage);
					}

					IntensityFadeDomain returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<IntensityFadeDomain>.Fail(exceptionDetails  );
					}	
									
					return DataResult<IntensityFadeDomain>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for InterlockDelay; the number is taken as an enum member rather than as a
			/// count of time units, because only the cast is applied.
			/// </summary>
			public static class InterlockDelayReader {
				public static DataResult<InterlockDelay?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<InterlockDelay?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<InterlockDelay?>.Success(null );
					} else {
						 return DataResult<InterlockDelay?>.Success((InterlockDelay)result.Value );
					}
				}

				/// <summary>
				/// Success here always carries a value, because the null case returns a failure
				/// before the final Success call.
				/// </summary>
				public static DataResult<InterlockDelay> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<InterlockDelay?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<InterlockDelay>.Fail(result.ErrorMessage);
					}

					InterlockDelay returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<InterlockDelay>.Fail(exceptionDetails  );
					}	
									
					return DataResult<InterlockDelay>.Success(returnValue);
				}
			}

			/// <summary>
			/// Reader for JogToLatchTime; as with InterlockDelay, the stored uint becomes an enum
			/// member by a direct cast.
			/// </summary>
			public static class JogToLatchTimeReader {
				public static DataResult<JogToLatchTime?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<JogToLatchTime?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<JogToLatchTime?>.Success(null );
					} else {
						 return DataResult<JogToLatchTime?>.Success((JogToLatchTime)result.Value );
					}
				}

				/// <summary>
				/// The strict form of JogToLatchTimeReader; it never calls GetUintValue itself and
				/// relies on Read for the lookup.
				/// </summary>
				public static DataResult<JogToLatchTime> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<JogToLatchTime?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<JogToLatchTime>.Fail(result.ErrorMessage);
					}

					JogToLatchTime returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<JogToLatchTime>.Fail(exceptionDetails  );
					}	
									
					return DataResult<JogToLatchTime>.Success(returnValue);
				}
			}

			/// <summary>
			/// Last reader in the namespace, for LampType; it matches the shared pattern line for
			/// line.
			/// </summary>
			public static class LampTypeReader {
				public static DataResult<LampType?> Read(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<uint?> result = reader.GetUintValue(fieldName);
				
					if (result.Successful == false) {
						return DataResult<LampType?>.Fail(result.ErrorMessage);
					}

					if(result.Value == null) {
						return DataResult<LampType?>.Success(null );
					} else {
						 return DataResult<LampType?>.Success((LampType)result.Value );
					}
				}

				/// <summary>
				/// A caller that needs a lamp type gets either a LampType or a failure message,
				/// never a success without a value.
				/// </summary>
				public static DataResult<LampType> ReadNotNull(IStagedObjectDataReader reader, string fieldName, IDiagnosticCollector diagnosticCollector) {
					DataResult<LampType?> result = Read(reader, fieldName, diagnosticCollector);

					if (result.Successful == false) {	
						return DataResult<LampType>.Fail(result.ErrorMessage);
					}

					LampType returnValue;
					if(result.Value.HasValue ) {
						returnValue = result.Value.GetValueOrDefault();
					} else {
						string exceptionDetails = "Unable to fetch valid uint value for field " + fieldName + " and exception details are " + "field is null" ;
						return DataResult<LampType>.Fail(exceptionDetails  );
					}	
									
					return DataResult<LampType>.Success(returnValue);
				}
			}
}
